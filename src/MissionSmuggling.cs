public class MissionSmuggling
{
}
