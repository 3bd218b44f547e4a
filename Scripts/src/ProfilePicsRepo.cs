using System.Collections.Generic;
using Promises;
using UnityEngine;

/// <summary>
/// Resolves the picture for an image key: "AI_n" is the n-th computer player's picture, an empty
/// key the default picture, any other key (a picture address) a picture made for that address
/// once and kept. The engine stand-in loads no image data, so such a picture is blank.
/// </summary>
public class ProfilePicsRepo : zfMonoBehaviourSingleton<ProfilePicsRepo>
{
    public Texture2D DefaultPic;
    public Texture2D[] AIPics = new Texture2D[0];

    private readonly Dictionary<string, Texture2D> pics = new Dictionary<string, Texture2D>();

    public Promise<zfTuple<string, Texture2D>> GetProfilePic(string url)
    {
        var def = new Deferred<zfTuple<string, Texture2D>>();
        def.Resolve(new zfTuple<string, Texture2D>(url, Resolve(url)));
        return def.Promise();
    }

    private Texture2D Resolve(string url)
    {
        if (string.IsNullOrEmpty(url))
            return DefaultPic;
        Texture2D pic;
        if (pics.TryGetValue(url, out pic))
            return pic;
        int ai;
        if (url.StartsWith("AI_") && int.TryParse(url.Substring(3), out ai))
            pic = ai >= 0 && ai < AIPics.Length ? AIPics[ai] : DefaultPic;
        else
            pic = new Texture2D { name = url };
        pics[url] = pic;
        return pic;
    }
}
