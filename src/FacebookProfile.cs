/*
 * Holds a profile's id and first name, set in the constructor, and a picture texture that stays
 * null until SetPictureCallback is called; all three are exposed as read-only properties.
 */
using UnityEngine;

public class FacebookProfile
{
    private Texture2D _picture;
    private string _id = string.Empty;
    private string _firstName = string.Empty;

    public FacebookProfile(string id, string firstName)
    {
        _id = id;
        _firstName = firstName;
    }

    public void SetPictureCallback(Texture2D texture)
    {
        _picture = texture;
    }

    public string id
    {
        get
        {
            return _id;
        }
    }

    public string firstName
    {
        get
        {
            return _firstName;
        }
    }

    public Texture2D picture
    {
        get
        {
            return _picture;
        }
    }
}
