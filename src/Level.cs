public class Level
{
}
