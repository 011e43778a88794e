/// <summary>
/// Camera modes for the starport; Single is the only mode defined.
/// </summary>
public enum StarportCamMode
{
	Single
}
