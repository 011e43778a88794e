public class ShipProperty
{
}
