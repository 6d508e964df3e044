/*
 * Caches Animator hashes of the state and parameter names that the scripts play or set, because
 * Animator.Play and SetFloat are called with hashes rather than names; LoadManager.Init fills
 * them, next to SortLayers, before they are read. Each field holds the hash of its own name.
 */
using UnityEngine;

/// <summary>
/// Holds one static int per animation name for the game's scripts to pass to an Animator in place
/// of the name. The fields start at 0, the int default, and take their hashes only when Init runs,
/// so any read before Init gets 0 rather than the hash. Init writes every field and nothing else
/// changes them afterwards.
/// </summary>
public static class AnimHash {

	public static int AttSpeed;	// float parameter: attack animation speed

	/// <summary>
	/// Each field here and in the group below is set in Init from a string literal; the field's own
	/// name plays no part in the hash.
	/// </summary>
	public static int Idle;
	public static int Run;
	public static int Jump;
	public static int Spring;
	public static int Hit0;
	public static int Hit1;
	public static int Hit2;
	public static int Skill0;
	public static int Skill1;
	public static int Skill2;
	public static int Defeated;

	public static int Show;
	public static int ShowLeft;
	public static int ShowRight;
	public static int Hide;
	public static int HideLeft;
	public static int HideRight;
	public static int In;
	public static int Out;
	public static int On;
	public static int Open;
	public static int Close;
	public static int Up;
	public static int Down;
	public static int Cancel;
	public static int Select;
	public static int SelectAndHide;
	public static int Play;
	public static int Shake;
	public static int Fire;
	public static int Broken;
	public static int Get;
	public static int Get2;
	public static int Use;
	public static int Use2;


	/// <summary>
	/// Animator.StringToHash is deterministic and case-sensitive, so calling Init again writes the
	/// same values. Each literal must match the controller's state or parameter name exactly,
	/// including case, or Play and SetFloat will miss it.
	/// </summary>
	public static void Init(){
		// AttSpeed is hashed the same way as the state names below, but it names a parameter.
		AttSpeed = Animator.StringToHash("AttSpeed");

		Idle = Animator.StringToHash("Idle");
		Run = Animator.StringToHash("Run");
		Jump = Animator.StringToHash("Jump");
		Spring = Animator.StringToHash("Spring");
		Hit0 = Animator.StringToHash("Hit0");
		Hit1 = Animator.StringToHash("Hit1");
		Hit2 = Animator.StringToHash("Hit2");
		Skill0 = Animator.StringToHash("Skill0");
		Skill1 = Animator.StringToHash("Skill1");
		Skill2 = Animator.StringToHash("Skill2");
		Defeated = Animator.StringToHash("Defeated");

		Show = Animator.StringToHash("Show");
		ShowLeft = Animator.StringToHash("ShowLeft");
		ShowRight = Animator.StringToHash("ShowRight");
		Hide = Animator.StringToHash("Hide");
		HideLeft = Animator.StringToHash("HideLeft");
		HideRight = Animator.StringToHash("HideRight");
		In = Animator.StringToHash("In");
		Out = Animator.StringToHash("Out");
		On = Animator.StringToHash("On");
		Open = Animator.StringToHash("Open");
		Close = Animator.StringToHash("Close");
		Up = Animator.StringToHash("Up");
		Down = Animator.StringToHash("Down");
		Cancel = Animator.StringToHash("Cancel");
		Select = Animator.StringToHash("Select");
		SelectAndHide = Animator.StringToHash("SelectAndHide");
		Play = Animator.StringToHash("Play");
		Shake = Animator.StringToHash("Shake");
		Fire = Animator.StringToHash("Fire");
		Broken = Animator.StringToHash("Broken");
		Get = Animator.StringToHash("Get");
		Get2 = Animator.StringToHash("Get2");
		Use = Animator.StringToHash("Use");
		Use2 = Animator.StringToHash("Use2");
	}

}
