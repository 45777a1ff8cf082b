// Stand-in for Boo.Lang.Hash from the Boo runtime that UnityScript used (not Boo's code): a
// Hashtable under Boo's name.
using System.Collections;

namespace Boo.Lang
{
	public class Hash : Hashtable
	{
	}
}
