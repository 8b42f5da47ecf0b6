/*
 * Added to a GameObject by its first runAction. Each Update steps the running actions in the order
 * they were run and then drops the ended ones. An action run or stopped from a callback takes
 * effect from the next step.
 */
using System.Collections.Generic;
using UnityEngine;

namespace calmefen.Base
{
    public class ActionManager : MonoBehaviour
    {
        private List<ActionS> _listAction = new List<ActionS>();

        public void addAction( ActionS action )
        {
            if( !_listAction.Contains( action ) )
            {
                _listAction.Add( action );
            }
        }

        /// <summary>
        /// The first running action of that name; a null name matches any.
        /// </summary>
        public ActionS findAction( string name )
        {
            foreach( ActionS action in _listAction )
            {
                if( !action.isDone() && (name == null || action.ActionName == name) )
                {
                    return action;
                }
            }
            return null;
        }

        public void stopActions( string name )
        {
            foreach( ActionS action in _listAction )
            {
                if( name == null || action.ActionName == name )
                {
                    action.stop();
                }
            }
        }

        void Update()
        {
            foreach( ActionS action in _listAction.ToArray() )
            {
                if( !action.isDone() )
                {
                    action.step( Time.deltaTime );
                }
            }
            _listAction.RemoveAll( action => action.isDone() );
        }
    }
}
