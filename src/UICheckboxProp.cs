/// <summary>
/// The game's checkbox, set in the inspector with startsChecked.
/// </summary>
public class UICheckboxProp : UICheckbox
{
}
