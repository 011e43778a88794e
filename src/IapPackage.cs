public class IapPackage
{
}
