/*
 * Empty class with only a parameterless constructor; it holds no state and does nothing.
 */
using UnityEngine;
using FairyGUI;
using DG.Tweening;
using Spine;
using Spine.Unity;
namespace Game
{
    public class BaseEndShow
    {
        public BaseEndShow()
        {
        }

    }
}
