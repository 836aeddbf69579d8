// Stand-in for HOTween: nothing of it is called; its namespaces are declared so the scripts' using
// lines compile.
namespace Holoville.HOTween { }
namespace Holoville.HOTween.Core { }
namespace Holoville.HOTween.Plugins { }
namespace Holoville.HOTween.Plugins.Core { }
