/// <summary>
/// Plain row of one saved game, read and listed by the history screen.
/// </summary>
public class HistoryData
{
	public int id;
	public string name;
	public string data;
	public int level;
	public long createDate;
	public int win;
	public int whoMoveFirst;
}
