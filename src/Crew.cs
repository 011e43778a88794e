public class Crew
{
}
