/*
 * Groups the UI references for one player's panel so they can be set together in the inspector.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class OpponentView
{
    public RawImage avatar;
    public Text name;
    public GameObject goldRow;
    public Text gold;
    public Text time;
    public Text score;
    public AvatarFlash flash;
}
