/*
 * Declares an empty component whose behaviour comes entirely from its singleton base class.
 */
using UnityEngine;

public class TokenOrigin : zfMonoBehaviourSingleton<TokenOrigin> {
}
