/*
 * Builds one looping DOTween sequence on target: it rises and turns, then flattens, while sliding
 * right for the whole sequence.
 */
using DG.Tweening;
using UnityEngine;

public class Sequences : MonoBehaviour
{
    public Transform target;

    private void Start()
    {
        Sequence _mySequence = DOTween.Sequence();
        _mySequence.Append(target.DOMoveY(2, 1));
        _mySequence.Join(target.DORotate(new Vector3(0, 135, 0), 1, RotateMode.Fast));
        _mySequence.Append(target.DOScaleY(.2f, 1));
        // Duration() reads 2 seconds at this point, one from the move/rotate pair and one from the
        // scale, so the relative X move spans the full sequence.
        _mySequence.Insert(0, target.DOMoveX(4, _mySequence.Duration()).SetRelative());
        _mySequence.SetLoops(4, LoopType.Yoyo);
    }
}
