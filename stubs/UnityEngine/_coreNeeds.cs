// Engine stand-in (UnityEngine): members the core part's files use.
namespace UnityEngine.EventSystems
{
    public partial class StandaloneInputModule
    {
        /// <summary>Keeps the module processing even when no mouse is present.</summary>
        public bool forceModuleActive { get; set; }
    }
}
