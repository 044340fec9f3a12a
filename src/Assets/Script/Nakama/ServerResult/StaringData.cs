/*
 * Declares an empty internal class with no members.
 */
using System.Runtime.Remoting;
using UnityEngine;

namespace Assets.Script.Nakama.ServerResult
{
    class StaringData
    {
    }
}
