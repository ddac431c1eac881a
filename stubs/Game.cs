// A plain stand-in for the game's gun-upgrade screen (Il2Cpp) and its engine (UnityEngine).
using System;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        /// <summary>
        /// A plain field here; in Unity, name is a property backed by the engine object.
        /// </summary>
        public string name;
    }
}

namespace Il2Cpp
{
    public class UIGunUpgradeScreen
    {
        public object _playerModel;
        public UnityEngine.Object _upgradeOption;
        public Action _confirmCallback;
        public int RerollsLeft = 1;
        public int RerollsDone;

        public void _Setup(object playerModel, UnityEngine.Object upgradeOption, Action confirmCallback, bool reroll)
        {
            _playerModel = playerModel;
            _upgradeOption = upgradeOption;
            _confirmCallback = confirmCallback;
            if (reroll)
            {
                RerollsDone++;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WhenReroll()
        {
            if (RerollsLeft > 0)
            {
                RerollsLeft--;
                _Setup(_playerModel, _upgradeOption, _confirmCallback, true);
            }
        }
    }
}
