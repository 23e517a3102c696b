/// <summary>
/// Plain holder for a gacha's id, cost and banner, filled by its constructor.
/// </summary>
public class GachaDetail
{

    public int id;
    public int cost;
    public string banner;

    public GachaDetail(int id, int cost, string banner)
    {
        this.id = id;
        this.cost = cost;
        this.banner = banner;
    }

}
