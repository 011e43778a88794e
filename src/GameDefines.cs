public static class GameDefines
{
}
