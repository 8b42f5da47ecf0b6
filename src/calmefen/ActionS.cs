/*
 * Timed actions run on a GameObject. runAction hands the action to the target's ActionManager,
 * which steps it every frame by Time.deltaTime. Each frame an action applies its progress (0 to 1)
 * and reports it to onFrameFunc; at the end it calls onCompleteFunc once. A stopped action ends
 * without onCompleteFunc. The statics look up, test and stop the actions a target runs.
 */
using UnityEngine;
using calmefen.Base;

namespace calmefen
{
    public class ActionS
    {
        public delegate void SS_CallFUNC_COMPLETE( ActionS action );
        public delegate void SS_CallFUNC_FRAME( float percent );

        public string               ActionName = string.Empty;
        public SS_CallFUNC_FRAME    onFrameFunc = null;
        public SS_CallFUNC_COMPLETE onCompleteFunc = null;

        protected float             _fDuration = 0;
        protected float             _fElapsed = 0;
        protected float             _fPercent = 0;
        private GameObject          _target = null;
        private bool                _isDone = false;

        public GameObject Target
        {
            get { return _target; }
        }

        public bool isDone()
        {
            return _isDone;
        }

        public void runAction( GameObject target )
        {
            startWithTarget( target );
            ActionManager manager = target.GetComponent<ActionManager>();
            if( manager == null )
            {
                manager = target.AddComponent<ActionManager>();
            }
            manager.addAction( this );
        }

        public void stop()
        {
            _isDone = true;
        }

        public virtual void startWithTarget( GameObject target )
        {
            _target = target;
            _fElapsed = 0;
            _fPercent = 0;
            _isDone = false;
        }

        /// <summary>
        /// Advances by dt. Returns the part of dt left over once the action has ended, else -1.
        /// </summary>
        public virtual float step( float dt )
        {
            _fElapsed += dt;
            _fPercent = _fDuration > 0 ? Mathf.Min( 1, _fElapsed / _fDuration ) : 1;
            update( _fPercent );
            return endFrame( _fElapsed - _fDuration );
        }

        /// <summary>
        /// Applies the given progress to the target.
        /// </summary>
        protected internal virtual void update( float percent )
        {
        }

        protected float endFrame( float timeLeft )
        {
            if( onFrameFunc != null )
            {
                onFrameFunc( _fPercent );
            }
            if( timeLeft < 0 || _isDone )
            {
                return -1;
            }
            _isDone = true;
            if( onCompleteFunc != null )
            {
                onCompleteFunc( this );
            }
            return timeLeft;
        }

        internal float getDuration()
        {
            return _fDuration;
        }

        internal float getPercent()
        {
            return _fPercent;
        }

        public static bool hasAction( GameObject target )
        {
            return findAction( target, null ) != null;
        }

        public static ActionS findAction( GameObject target, string name )
        {
            ActionManager manager = target.GetComponent<ActionManager>();
            return manager == null ? null : manager.findAction( name );
        }

        public static void stopAction( GameObject target )
        {
            stopActionByName( target, null );
        }

        public static void stopActionByName( GameObject target, string name )
        {
            ActionManager manager = target.GetComponent<ActionManager>();
            if( manager != null )
            {
                manager.stopActions( name );
            }
        }
    }
}
