/// <summary>
/// Grid cell with integer grid indices, world coordinates, a walkable flag, an optional parent link
/// and integer F, G and H scores that start at zero.
/// </summary>
public class Node
{
    public int x, y;
    public float yCoord,xCoord,zCoord;
    public int ID;
    public bool walkable = true;
    public Node parent;
    public int sortedIndex = -1;
 
    public int F,H,G;
 
    public Node(int indexX, int indexY, float height, int idValue, float xcoord, float zcoord, bool w,Node p=null)  {
		this.x = indexX;
		this.y = indexY;
        this.yCoord = height;
		this.ID = idValue;
        this.xCoord = xcoord;
        this.zCoord = zcoord;
        this.walkable = w;
		this.parent = p;
		this.F = 0;
		this.G = 0;
        this.H = 0;
	}
}
