/*
 * Declares one member that returns the resource list's file name.
 */
namespace ResourceUpdate {
    public interface IResourceVersion {
        string GetResourceListFileName();
    }
}
