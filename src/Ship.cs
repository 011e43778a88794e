public class Ship
{
}
