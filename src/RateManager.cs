/*
 * Opens the store page in storeURL when rateGame is called; Awake makes the instance the shared
 * one.
 */
using UnityEngine;

namespace UnityLibrary {
    public class RateManager : MonoBehaviour {
        public static RateManager instance;
        public string storeURL;

        void Awake() {
            instance = this;
        }

        public void rateGame() {
            Application.OpenURL(storeURL);
        }
    }
}
