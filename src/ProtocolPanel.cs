/*
 * Panel holding two text assets; it calls Disable in Init and Enable in ShowProtocol.
 */
using UnityEngine;

public class ProtocolPanel : MonoEnhanced
{
    [SerializeField] TextAsset User;
    [SerializeField] TextAsset Privacy;

    public override void Init()
    {
        base.Init();
        Disable();
    }

    public void ShowProtocol(int type){
        Enable();
    }
}
