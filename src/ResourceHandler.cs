/*
 * Loads named assets from the one AssetBundle stored by setResourceBundle, which must happen
 * before any Load call.
 */
using UnityEngine;

public static class ResourceHandler
{
    static private AssetBundle resourceBundle;

    static public void setResourceBundle(AssetBundle value)
    {
        resourceBundle = value;
    }

    static public Object Load(string name, string aType="prefab")
    {
        // Example: Load("Prefabs/x") reads Assets/Resources_Inline/Prefabs/x.prefab.
        string path = "Assets/Resources_Inline/" + name + "." + aType;
        Object result = resourceBundle.Load(path);
        if(result==null)
        {
            Debug.Log("object is null:" + path);
        }
        return result;
    }
}
