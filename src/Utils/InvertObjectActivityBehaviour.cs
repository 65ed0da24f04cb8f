/*
 * Keeps the listed objects in the opposite activity state to this component: enabling it hides
 * them, and disabling it shows them again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Utils
{
    public class InvertObjectActivityBehaviour : MonoBehaviour
    {
        public List<GameObject> InvertObjects;
    
        private void OnEnable()
        {
            InvertObjects?.ForEach(x => x.SetActive(false));
        }

        private void OnDisable()
        {
            InvertObjects?.ForEach(x => x.SetActive(true));
        }
    }
}
