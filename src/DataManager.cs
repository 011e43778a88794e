public class DataManager
{
	static DataManager instance;
	public static DataManager Instance { get { return instance ?? (instance = new DataManager()); } }
}
