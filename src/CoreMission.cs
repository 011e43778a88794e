/// <summary>
/// One step of the story campaign (DataManager.coreMissions, indexed by id). StoryController
/// starts it when startEvent arrives in startScene while PlayerPrefs[startScene] is one of the
/// start scene files and startEventCondition holds ("Money:10000", "Ship:3" or empty), and ends it
/// the same way with the end fields. The commands are broadcast with their parameter on start and
/// end; the objectives are shown and logged; starMapType (2 ship, 3 planet, 303 link) and
/// starMapItem (a spot name, or a link id) place it on the star map.
/// </summary>
public class CoreMission
{
	public int id;
	public bool isTutorial;
	public string startEvent;
	public string startEventCondition;
	public string startScene;
	public string startSceneFilename1;
	public string startSceneFilename2;
	public string commandToSendOnStart;
	public string commandParamOnStart;
	public string endEvent;
	public string endEventCondition;
	public string endScene;
	public string endSceneFilename1;
	public string endSceneFilename2;
	public string commandToSendOnEnd;
	public string commandParamOnEnd;
	public string objective1;
	public string objective2;
	public int starMapType;
	public string starMapItem;
}
