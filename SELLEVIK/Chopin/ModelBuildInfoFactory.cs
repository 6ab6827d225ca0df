/*
 * Declares an empty factory whose constructor does nothing and which holds no state.
 */
namespace SELLEVIK.Chopin {
    public class ModelBuildInfoFactory {
        public ModelBuildInfoFactory() {
        }
    }
}
