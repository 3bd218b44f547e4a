/*
 * Declares a scores singleton MonoBehaviour that inherits everything from zfMonoBehaviourSingleton
 * and adds no members of its own.
 */
using UnityEngine;
using Assets.Scripts.GameScreen;
using garvoVo.Logic.CXG.Model;
using Object = UnityEngine.Object;
using Promises;

namespace Assets.Scripts
{
    public class ScoresManager : zfMonoBehaviourSingleton<ScoresManager>
    {
    }
}
