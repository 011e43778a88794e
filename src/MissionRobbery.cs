public class MissionRobbery
{
}
