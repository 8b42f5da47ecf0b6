/*
 * Actions built from others. Sequeue runs its actions one after another, each starting from where
 * the one before left the target; its progress is the share of the summed durations. Repeat
 * restarts its action whenever it ends and never ends itself; its progress is the current run's.
 * Accelerate runs a timed action at a speed that changes along the way: between the control
 * points the relative speed changes linearly with the progress of time, and the whole still takes
 * the action's duration.
 */
using UnityEngine;

namespace calmefen
{
    public class Sequeue : ActionS
    {
        private ActionS[] _actions;
        private int _iIndex = 0;

        public static Sequeue create( ActionS[] actions )
        {
            Sequeue action = new Sequeue();
            action._actions = actions;
            foreach( ActionS item in actions )
            {
                action._fDuration += item.getDuration();
            }
            return action;
        }

        public override void startWithTarget( GameObject target )
        {
            base.startWithTarget( target );
            _iIndex = 0;
            if( _actions.Length > 0 )
            {
                _actions[0].startWithTarget( target );
            }
        }

        public override float step( float dt )
        {
            _fElapsed += dt;
            float timeLeft = dt;
            while( _iIndex < _actions.Length )
            {
                timeLeft = _actions[_iIndex].step( timeLeft );
                if( timeLeft < 0 )
                {
                    break;
                }
                if( ++_iIndex < _actions.Length )
                {
                    _actions[_iIndex].startWithTarget( Target );
                }
            }
            _fPercent = _fDuration > 0 ? Mathf.Min( 1, _fElapsed / _fDuration ) : 1;
            return endFrame( _iIndex < _actions.Length ? -1 : timeLeft );
        }
    }

    public class Repeat : ActionS
    {
        private ActionS _action;

        public static Repeat createRepeatForver( ActionS action )
        {
            Repeat repeat = new Repeat();
            repeat._action = action;
            return repeat;
        }

        public ActionS getActionTarget()
        {
            return _action;
        }

        public override void startWithTarget( GameObject target )
        {
            base.startWithTarget( target );
            _action.startWithTarget( target );
        }

        public override float step( float dt )
        {
            float timeLeft = _action.step( dt );
            while( timeLeft >= 0 && _action.getDuration() > 0 )
            {
                _action.startWithTarget( Target );
                timeLeft = _action.step( timeLeft );
            }
            _fPercent = _action.getPercent();
            return endFrame( -1 );
        }
    }

    public class Accelerate : ActionS
    {
        public class ControlPoint
        {
            public float progress;
            public float speed;

            public ControlPoint( float progress, float speed )
            {
                this.progress = progress;
                this.speed = speed;
            }
        }

        private ActionS _action;
        private ControlPoint[] _points;

        public static Accelerate create( ActionS action, params ControlPoint[] points )
        {
            Accelerate accelerate = new Accelerate();
            accelerate._action = action;
            accelerate._points = points;
            accelerate._fDuration = action.getDuration();
            return accelerate;
        }

        public override void startWithTarget( GameObject target )
        {
            base.startWithTarget( target );
            _action.startWithTarget( target );
        }

        protected internal override void update( float percent )
        {
            _action.update( distance( percent ) / distance( 1 ) );
        }

        // Area under the speed line from 0 to progress.
        private float distance( float progress )
        {
            float res = 0;
            for( int i = 0; i + 1 < _points.Length; ++i )
            {
                ControlPoint begin = _points[i];
                ControlPoint end = _points[i + 1];
                if( progress <= begin.progress || end.progress <= begin.progress )
                {
                    continue;
                }
                float to = Mathf.Min( progress, end.progress );
                float speedTo = begin.speed + (end.speed - begin.speed) * (to - begin.progress) / (end.progress - begin.progress);
                res += (begin.speed + speedTo) * 0.5f * (to - begin.progress);
            }
            return res;
        }
    }
}
