// Stand-in for Boo.Lang.ICallable from the Boo runtime (not Boo's code): something that can be
// called with an argument array, as UnityScript's function values are.
namespace Boo.Lang
{
	public interface ICallable
	{
		object Call(object[] args);
	}
}
