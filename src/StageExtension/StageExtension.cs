/*
 * Base classes for a stage's question parts. Init keeps the game manager and copies its background
 * object, upper screen and item managers into protected fields for subclasses. StageActiveChange
 * and Continue are empty hooks to override. The generic version types the manager as a given
 * manager subclass. ObjBase wraps a GameObject's active flag.
 */
using UnityEngine;
using EscapeSystem;

namespace StageExtension
{
    /// <summary>
    /// The same as the non-generic version, with the manager typed as T.
    /// </summary>
    public class BaseQuestion<T> : MonoBehaviour where T : BaseGameManager
    {
        protected T manager;

        protected BgObjManager GetBgObj;
        protected UpScreenManager GetUpScreen;
        protected ItemManager GetItem;

        public virtual void Init(T _manager)
        {
            manager = _manager;

            GetBgObj = manager.GetBgObj;
            GetUpScreen = manager.GetUpScreen;
            GetItem = manager.GetItem;
        }

        public virtual void StageActiveChange()
        {

        }

        public virtual void Continue()
        {

        }
    }

    public class BaseQuestion : MonoBehaviour
    {
        protected BaseGameManager manager;

        protected BgObjManager GetBgObj;
        protected UpScreenManager GetUpScreen;
        protected ItemManager GetItem;

        public virtual void Init(BaseGameManager _manager)
        {
            manager = _manager;

            GetBgObj = manager.GetBgObj;
            GetUpScreen = manager.GetUpScreen;
            GetItem = manager.GetItem;
        }

        public virtual void StageActiveChange()
        {

        }

        public virtual void Continue()
        {

        }
    }

    public class BgGimmickBase : BaseQuestion
    {
        /// <summary>
        /// Declared virtual without override, so it hides the base Init; a call through a
        /// BaseQuestion reference runs the base version.
        /// </summary>
        public virtual void Init(BaseGameManager _manager)
        {
            base.Init(_manager);
        }
    }

    [System.Serializable]
    public class ObjBase
    {
        public GameObject body;

        /// <summary>
        /// activeSelf ignores the parents, so this can be true while the object is hidden under an
        /// inactive parent.
        /// </summary>
        public bool IsActive { get { return body.activeSelf; } set { body.SetActive(value); } }
    }
}
