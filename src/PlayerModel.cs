/// <summary>
/// Holds one public name string and has no behaviour.
/// </summary>
public class PlayerModel
{
	public string name;
}
