// Stand-in for the GAF animation plug-in (GAF.Core.GAFMovieClip, GAFBakedMovieClip): the two clip components, both played by GAFBaseClip.
namespace GAF.Core
{
	public class GAFMovieClip : GAFInternal.Core.GAFBaseClip
	{
	}

	public class GAFBakedMovieClip : GAFInternal.Core.GAFBaseClip
	{
	}
}
