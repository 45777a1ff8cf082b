// Stand-in for Boo.Lang.Hash from the Boo runtime that UnityScript used (not Boo's code): a
// Hashtable under Boo's name.
using System;
using System.Collections;

namespace Boo.Lang
{
	[Serializable]
	public class Hash : Hashtable
	{
		public Hash()
		{
		}
	}
}
