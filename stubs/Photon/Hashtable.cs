// Stand-in for ExitGames.Client.Photon.Hashtable (Photon's property table; the game only aliases it); written for this project.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
	public class Hashtable : Dictionary<object, object> { }
}
