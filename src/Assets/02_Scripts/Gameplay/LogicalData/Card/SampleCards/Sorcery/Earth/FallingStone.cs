using UnityEngine;
using Android;

public class FallingStone : Sorcery {
    public FallingStone():base() {
        
    }
}
