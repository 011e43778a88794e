public class StarportOwnerShip
{
}
