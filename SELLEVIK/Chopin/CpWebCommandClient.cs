/*
 * Declares an empty client class with only a parameterless constructor.
 */
using UnityEngine;
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Network;

namespace SELLEVIK.Chopin {
    public class CpWebCommandClient {
        public CpWebCommandClient() {
        }
    }
}
