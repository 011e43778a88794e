public class MissionMercenary
{
}
