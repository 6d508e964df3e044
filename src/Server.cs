/*
 * Builds every server endpoint by appending a script path to the one base address in index, so
 * changing index moves them all. testStageDB is a mutable static name rather than an endpoint.
 */
using UnityEngine;

public static class Server {

    public const string index = "http://game-server.example/";

    public const string connecting = index + "temp/getUserData.php";
    public const string saveXml = index + "temp/setUserDataSaveXml.php";

    public const string getStoreData = index + "temp/getStoreData.php";
	public const string setUsePrison = index + "temp/setUsePrison.php";
	public const string setHeroMarket = index + "temp/setHeroMarket.php";
	public const string getMeat = index + "temp/getMeat.php";
    
    public const string getStage = index + "temp/getStage.php";
    public const string getStageMission = index + "temp/getStageMission.php";
    public const string getStageCPR = index + "temp/getStageCPR.php";
	
	public const string getStageInfo = index + "temp/getStageInfo.php";
	
	
	public static string testStageDB = "stage_test_server";

}
