/*
 * Actions that move one property of the target from where it is when the action starts: ScaleTo
 * (localScale to a value), RotateBy (localEulerAngles by an amount), MoveTo (world position to a
 * point) and DelayTime (only time). MoveTo keeps the start it took the first time, so a repeat
 * runs the same line again; restart gives it a new line and duration.
 */
using UnityEngine;

namespace calmefen
{
    public class ScaleTo : ActionS
    {
        private Vector3 _vec3From;
        private Vector3 _vec3To;

        public static ScaleTo create( Vector3 scale, float duration )
        {
            ScaleTo action = new ScaleTo();
            action._vec3To = scale;
            action._fDuration = duration;
            return action;
        }

        public override void startWithTarget( GameObject target )
        {
            base.startWithTarget( target );
            _vec3From = target.transform.localScale;
        }

        protected internal override void update( float percent )
        {
            Target.transform.localScale = _vec3From + (_vec3To - _vec3From) * percent;
        }
    }

    public class RotateBy : ActionS
    {
        private Vector3 _vec3From;
        private Vector3 _vec3By;

        public static RotateBy create( Vector3 angle, float duration )
        {
            RotateBy action = new RotateBy();
            action._vec3By = angle;
            action._fDuration = duration;
            return action;
        }

        public override void startWithTarget( GameObject target )
        {
            base.startWithTarget( target );
            _vec3From = target.transform.localEulerAngles;
        }

        protected internal override void update( float percent )
        {
            Target.transform.localEulerAngles = _vec3From + _vec3By * percent;
        }
    }

    public class MoveTo : ActionS
    {
        private Vector3 _vec3From;
        private Vector3 _vec3To;
        private bool _hasFrom = false;

        public static MoveTo create( Vector3 position, float duration )
        {
            MoveTo action = new MoveTo();
            action._vec3To = position;
            action._fDuration = duration;
            return action;
        }

        public override void startWithTarget( GameObject target )
        {
            base.startWithTarget( target );
            if( !_hasFrom )
            {
                _vec3From = target.transform.position;
                _hasFrom = true;
            }
        }

        /// <summary>
        /// Takes the new line and duration; keepProgress keeps the fraction already run.
        /// </summary>
        public void restart( Vector3 from, Vector3 to, float duration, bool keepProgress )
        {
            _vec3From = from;
            _vec3To = to;
            _hasFrom = true;
            _fElapsed = keepProgress ? _fPercent * duration : 0;
            _fDuration = duration;
        }

        protected internal override void update( float percent )
        {
            Target.transform.position = _vec3From + (_vec3To - _vec3From) * percent;
        }
    }

    public class DelayTime : ActionS
    {
        public static DelayTime create( float duration )
        {
            DelayTime action = new DelayTime();
            action._fDuration = duration;
            return action;
        }
    }
}
