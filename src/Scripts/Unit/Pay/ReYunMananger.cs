/*
 * A Singleton subclass holding one public app id string, with no behavior of its own.
 */
using UnityEngine;

public class ReYunMananger : Singleton<ReYunMananger>
{
    public string appId = "YOUR_REYUN_APP_ID";

}
