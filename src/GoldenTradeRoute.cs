public class GoldenTradeRoute
{
}
