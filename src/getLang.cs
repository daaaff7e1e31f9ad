/*
 * Looks up a localized string by key; an unknown key gives null.
 */
namespace eEditor
{
    class getLang
    {
        public static string getString(string key)
        {
            return Resources.Resource.ResourceManager.GetString(key);
        }
    }
}
