// Stand-in for the Facebook client library's User: only the friend's Name, which the rolodex cards bind.
namespace Facebook
{
	public class User
	{
		public string Name { get; set; }
	}
}
