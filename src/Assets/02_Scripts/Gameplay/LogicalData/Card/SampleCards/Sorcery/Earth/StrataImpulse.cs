using UnityEngine;
using Android;

public class StrataImpulse : Sorcery {
    public StrataImpulse():base() {
        
    }
}
