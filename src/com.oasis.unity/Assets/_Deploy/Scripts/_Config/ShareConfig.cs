/*
 * One sharing setup per platform: an int ID used as the key by ShareConfigs, a PlatformName that
 * ShareConfigs matches by exact string comparison, and app credentials stored as strings. Title
 * and Url are single ints, while Content and the four image fields are int arrays that the Parse
 * methods fill from ';'-separated cell text via ConfigLoader.Split. Each property is a bare
 * get/set over its serialized field, so array getters return the stored arrays themselves.
 */
using UnityEngine;

[System.Serializable]
public class ShareConfig
{
    [SerializeField]
    private int _iD;

    /// <summary>
    /// Compared with == in ShareConfigs.GetShareConfigByPlatformName, so case and spacing must
    /// match exactly.
    /// </summary>
    [SerializeField]
    private string _platformName;

    [SerializeField]
    private int[] _content;

    [SerializeField]
    private int _title;

    [SerializeField]
    private int _url;

    [SerializeField]
    private int[] _image;

    /// <summary>
    /// HttpsImage and HttpsThumbimg are separate arrays from Image and Thumbimg; each is filled
    /// only by its own Parse method.
    /// </summary>
    [SerializeField]
    private int[] _httpsImage;

    [SerializeField]
    private int[] _thumbimg;

    [SerializeField]
    private int[] _httpsThumbimg;

    [SerializeField]
    private string _appId;

    [SerializeField]
    private string _appSecret;

    public ShareConfig()
    {
    }

    public int ID
    {
        get
        {
            return _iD;
        }
        set
        {
            _iD = value;
        }
    }

    public string PlatformName
    {
        get
        {
            return _platformName;
        }
        set
        {
            _platformName = value;
        }
    }

    public int[] Content
    {
        get
        {
            return _content;
        }
        set
        {
            _content = value;
        }
    }

    public int Title
    {
        get
        {
            return _title;
        }
        set
        {
            _title = value;
        }
    }

    public int Url
    {
        get
        {
            return _url;
        }
        set
        {
            _url = value;
        }
    }

    public int[] Image
    {
        get
        {
            return _image;
        }
        set
        {
            _image = value;
        }
    }

    public int[] HttpsImage
    {
        get
        {
            return _httpsImage;
        }
        set
        {
            _httpsImage = value;
        }
    }

    public int[] Thumbimg
    {
        get
        {
            return _thumbimg;
        }
        set
        {
            _thumbimg = value;
        }
    }

    public int[] HttpsThumbimg
    {
        get
        {
            return _httpsThumbimg;
        }
        set
        {
            _httpsThumbimg = value;
        }
    }

    public string AppId
    {
        get
        {
            return _appId;
        }
        set
        {
            _appId = value;
        }
    }

    public string AppSecret
    {
        get
        {
            return _appSecret;
        }
        set
        {
            _appSecret = value;
        }
    }

    /// <summary>
    /// ConfigLoader.Split on ';' turns the cell text into the int array; the four image fields
    /// below use the same call shape.
    /// </summary>
    public void ParseContent(string text)
    {
        _content = ConfigLoader.Split(text, ';');

    }

    public void ParseImage(string text)
    {
        _image = ConfigLoader.Split(text, ';');

    }

    public void ParseHttpsImage(string text)
    {
        _httpsImage = ConfigLoader.Split(text, ';');

    }

    public void ParseThumbimg(string text)
    {
        _thumbimg = ConfigLoader.Split(text, ';');

    }

    public void ParseHttpsThumbimg(string text)
    {
        _httpsThumbimg = ConfigLoader.Split(text, ';');

    }
}
