using UnityEngine;
using System.Collections;
using DG.Tweening;

/// <summary>
/// A dropped gold coin: after waitTime it flies to the collector, then adds its gold to Main.
/// </summary>
public class Coin : MonoBehaviour
{
    private double value;
    private GameObject collectGo;

    public void Init(double value, GameObject collectGo, float waitTime)
    {
        this.value = value;
        this.collectGo = collectGo;
        StartCoroutine(WaitToCollect(waitTime));
    }

    private IEnumerator WaitToCollect(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        transform.DOMove(collectGo.transform.position, 0.5f).OnComplete(Collect);
    }

    private void Collect()
    {
        Main.instance.AddGold(value);
        Destroy(gameObject);
    }
}
