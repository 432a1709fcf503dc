// Stand-in for the program's hidden string table. The real table is not decoded here: each id is
// handed back as its own number as text, so ol99ukmDA(5460) gives "5460".
public class StringLookup
{
    public static string ol99ukmDA(int id)
    {
        return id.ToString();
    }
}
