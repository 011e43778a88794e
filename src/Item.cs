public class Item
{
}
