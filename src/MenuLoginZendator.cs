using System;
using UnityEngine;

/// <summary>
/// The menu to log in or link an account.
/// </summary>
public class MenuLoginZendator : Menu
{
    public void OnLoginFacebook()
    {
        throw new NotImplementedException();
    }
}
