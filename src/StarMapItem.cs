public class StarMapItem
{
}
