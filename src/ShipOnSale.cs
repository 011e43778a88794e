public class ShipOnSale
{
}
