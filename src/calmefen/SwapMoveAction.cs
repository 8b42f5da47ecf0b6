/*
 * A carousel: the objects of ListObjects stand on the places where they are first found, and the
 * one on place SelectIndex is the current selection. doAction(true) moves every object to the
 * place of the one before it in the list, doAction(false) to the place of the one after it, the
 * last and first places wrapping round. The selection changes at once; the objects glide there
 * over MoveDuration seconds and then OnMoveEndCallBack runs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace calmefen
{
    public class SwapMoveAction : MonoBehaviour
    {
        public class SelectInfo
        {
            public GameObject selectObject = null;
        }

        public List<GameObject>     ListObjects = new List<GameObject>();
        public int                  SelectIndex = 0;
        public float                MoveDuration = 0.5f;
        public System.Action        OnMoveEndCallBack = null;

        private SelectInfo          _currentSelect = null;
        private Vector3[]           _places;
        private Vector3[]           _from;
        private int[]               _slots;
        private float               _fElapsed = 0;
        private bool                _isMoving = false;

        public SelectInfo CurrentSelect
        {
            get
            {
                checkInit();
                return _currentSelect;
            }
        }

        public void doAction( bool left )
        {
            checkInit();
            int count = ListObjects.Count;
            for( int i = 0; i < count; ++i )
            {
                _from[i] = ListObjects[i].transform.position;
                _slots[i] = (_slots[i] + (left ? count - 1 : 1)) % count;
                if( _slots[i] == SelectIndex )
                {
                    _currentSelect.selectObject = ListObjects[i];
                }
            }
            _fElapsed = 0;
            _isMoving = true;
        }

        void Update()
        {
            if( !_isMoving )
            {
                return;
            }
            _fElapsed += Time.deltaTime;
            float percent = MoveDuration > 0 ? Mathf.Min( 1, _fElapsed / MoveDuration ) : 1;
            for( int i = 0; i < ListObjects.Count; ++i )
            {
                ListObjects[i].transform.position = _from[i] + (_places[_slots[i]] - _from[i]) * percent;
            }
            if( percent >= 1 )
            {
                _isMoving = false;
                if( OnMoveEndCallBack != null )
                {
                    OnMoveEndCallBack();
                }
            }
        }

        // The places are taken on first use, when the objects still stand where the scene put them.
        private void checkInit()
        {
            if( _currentSelect != null )
            {
                return;
            }
            int count = ListObjects.Count;
            _places = new Vector3[count];
            _from = new Vector3[count];
            _slots = new int[count];
            for( int i = 0; i < count; ++i )
            {
                _places[i] = ListObjects[i].transform.position;
                _slots[i] = i;
            }
            _currentSelect = new SelectInfo();
            _currentSelect.selectObject = ListObjects[SelectIndex];
        }
    }
}
