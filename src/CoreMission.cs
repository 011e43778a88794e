public class CoreMission
{
}
