/// <summary>
/// Holds one offline map entry's name, display size text, a province flag, a download progress
/// value and a status. Status values are distinct powers of two, but setMapItemState stores one
/// value at a time and the constructor defaults to None. Progress starts at zero and is set
/// separately.
/// </summary>
public class MapDataItem
{
	public enum MapItemStatus
	{
		None = 0,
		Downloading = 1,
		Downloaded = 2,
		TobeUpdated = 4
	}

	private string name;

	private string size;

	private bool isProvince;

	private int progress;

	private MapItemStatus MapItemState;

	public MapDataItem(string name, string size, bool isProvince, MapItemStatus MapItemState = MapItemStatus.None)
	{
		this.name = name;
		this.size = size;
		this.isProvince = isProvince;
		this.MapItemState = MapItemState;
	}

	public void setMapItemState(MapItemStatus mItemStatus)
	{
		MapItemState = mItemStatus;
	}

	public MapItemStatus getMapItemState()
	{
		return MapItemState;
	}

	public string getName()
	{
		return name;
	}

	public string getSize()
	{
		return size;
	}

	public bool getIsProvince()
	{
		return isProvince;
	}

	public void setProgress(int progress)
	{
		this.progress = progress;
	}

	public int getProgress()
	{
		return progress;
	}

	public override string ToString()
	{
		return $"name:{name} size:{size} isProvinces:{isProvince}";
	}
}
