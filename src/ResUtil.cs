/*
 * Builds Resources-relative load paths by prefixing a fixed folder to the asset name; a null name
 * gives only the folder prefix.
 */
namespace Game
{
    /// <summary>
    /// Where the art lies under Resources.
    /// </summary>
    public static class ResUtil
    {
        /// <summary>
        /// For example, name "x" gives "Spine/QteElement/x", with no file extension.
        /// </summary>
        public static string GetBuyuQteMoveElementAssetPath(string name)
        {
            return "Spine/QteElement/" + name;
        }

        public static string GetRoleDataAssetPath(string name)
        {
            return "Spine/Role/" + name;
        }

        public static string GetShipDataAssetPath(string name)
        {
            return "Spine/Ship/" + name;
        }

        public static string GetPanelBgImage(string name)
        {
            return "Image/Bg/" + name;
        }
    }
}
