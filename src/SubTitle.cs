public class SubTitle
{
}
