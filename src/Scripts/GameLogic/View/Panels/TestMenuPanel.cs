using Config;
using DG.Tweening;
using EventUtils;
using Game;
using Player;
using UnityEngine;
using UnityEngine.UI;


public class TestMenuPanel : Panel
{

}
