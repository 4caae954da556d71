/*
 * Fetches named message strings from the resource base name made of this namespace plus
 * ".Resources.Resources".
 */
namespace ESRI.ArcGIS.ADF.Connection
{
  internal static class ResourceUtility
  {
    internal static string GetResourceString(string name)
    {
      return ESRI.ArcGIS.ADF.Resources.ResourceUtility.GetString(typeof(ResourceUtility).Namespace + ".Resources.Resources", name, typeof(ResourceUtility));
    }
  }
}
