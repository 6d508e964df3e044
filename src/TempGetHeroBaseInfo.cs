/*
 * Test helper that reads an XML table from Resources at "Data/tempData" and merges it into
 * heroBaseInfo. Each child element of the root updates the HInfo with the same "No", creating that
 * HInfo first if none exists. HInfo fields this loop does not set keep their earlier values, and
 * the parsed document stays in the static Doc.
 */
using UnityEngine;
using System.Xml;
using System.Globalization;

public class TempGetHeroBaseInfo : MonoBehaviour {
	public static XmlDocument Doc;

	public HeroBaseInfo heroBaseInfo;

	public void Insert() {
		LoadXml_Common("Data/tempData");
	}

	
	void LoadXml_Common(string _xmlPath) {
		Doc = new XmlDocument();
		// With no resolver, external entities and DTDs named in the text are not fetched.
		Doc.XmlResolver = null;
		TextAsset _textAsset = (TextAsset)Resources.Load(_xmlPath, typeof(TextAsset));
		Doc.LoadXml(_textAsset.text);

		Ready();
	}

	private void Ready() {
		XmlNode _doc = Doc.DocumentElement;

		int _heroSize = _doc.ChildNodes.Count;
		for (int i = 0; i < _heroSize; i++) {
			// Every attribute read below must be present on each element. Otherwise the Value
			// access throws and stops the merge partway through.
			HInfo _hInfo = heroBaseInfo.GetInfo(int.Parse(_doc.ChildNodes[i].Attributes["No"].Value));
			if(_hInfo == null) {
				heroBaseInfo.Items.Add(new HInfo(int.Parse(_doc.ChildNodes[i].Attributes["No"].Value)));
				_hInfo = heroBaseInfo.GetInfo(int.Parse(_doc.ChildNodes[i].Attributes["No"].Value));
			}
			_hInfo.HeroIdx = int.Parse(_doc.ChildNodes[i].Attributes["No"].Value);

			_hInfo.correctionCP = float.Parse(_doc.ChildNodes[i].Attributes["addbp"].Value, CultureInfo.InvariantCulture);
			_hInfo.Concept = (HeroConcept)System.Enum.Parse(typeof(HeroConcept), _doc.ChildNodes[i].Attributes["position"].Value);
			
			_hInfo.ReleaseTeamLevel = int.Parse(_doc.ChildNodes[i].Attributes["ReleaseTeamLevel"].Value);

			_hInfo.State.Hp = int.Parse(_doc.ChildNodes[i].Attributes["hp"].Value);
			_hInfo.State.Att = int.Parse(_doc.ChildNodes[i].Attributes["att"].Value);
			_hInfo.State.Delay = float.Parse(_doc.ChildNodes[i].Attributes["attdelay"].Value, CultureInfo.InvariantCulture);
			_hInfo.State.AttSpd = float.Parse(_doc.ChildNodes[i].Attributes["attspeed"].Value, CultureInfo.InvariantCulture);

			_hInfo.present_book = int.Parse(_doc.ChildNodes[i].Attributes["p_book"].Value);
			_hInfo.present_doll = int.Parse(_doc.ChildNodes[i].Attributes["p_doll"].Value);
			_hInfo.present_ceramics = int.Parse(_doc.ChildNodes[i].Attributes["p_ceramics"].Value);
			_hInfo.present_4leaf = int.Parse(_doc.ChildNodes[i].Attributes["p_leaf"].Value);

			// An empty "Spacial" attribute maps to SpecialOption.None. Any other text must match
			// an enum name exactly, or Enum.Parse throws.
			if(_doc.ChildNodes[i].Attributes["Spacial"].Value == string.Empty) {
				_hInfo.specialOption = SpecialOption.None;
			}
			else {
				_hInfo.specialOption = (SpecialOption)System.Enum.Parse(typeof(SpecialOption), _doc.ChildNodes[i].Attributes["Spacial"].Value);
			}
		}
	}
}
