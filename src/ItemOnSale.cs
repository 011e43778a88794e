public class ItemOnSale
{
}
