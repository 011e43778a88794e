public class SavedDataManager
{
	static SavedDataManager instance;
	public static SavedDataManager Instance { get { return instance ?? (instance = new SavedDataManager()); } }
}
