/*
 * Sets a label's text and tweens its color to TransColor over 1.5 seconds, then calls DestroySelf.
 * Meanwhile the object rises 50 units per second.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FloatText : MonoEnhanced
{
    [SerializeField] private Text Label;
    [SerializeField] private Color TransColor;

    public void SetContent(string content){
        Label.text = content;
        Label.DOColor(TransColor, 1.5f).OnComplete(DestroySelf);
    }

    private void Update(){
        transform.position += Vector3.up * 50 * Time.deltaTime;
    }
}
