// Stand-in for the Facebook client library's FacebookService and Facebook's servers: sign-in is not
// rebuilt, so ApplicationKey and Secret are kept but not checked, and GetFriends reads the friends
// from friends.txt beside the program, one name a line.
using System;
using System.Collections.ObjectModel;
using System.IO;

namespace Facebook.Components
{
	public class FacebookService
	{
		public string ApplicationKey { get; set; }

		public string Secret { get; set; }

		public Collection<User> GetFriends()
		{
			Collection<User> friends = new Collection<User>();
			foreach (string line in File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "friends.txt")))
			{
				string name = line.Trim();
				if (name.Length > 0)
					friends.Add(new User { Name = name });
			}
			return friends;
		}
	}
}
