/*
 * A pooled effect object. It picks a random sprite once, tilts to a random angle over one second
 * each time it is enabled, and returns itself to ObjectPool two seconds later.
 */
using UnityEngine;
using UnityEngine.UI;

public class Energy : MonoBehaviour
{
    public Image image;
    public Sprite[] spriteArr;
    // Start is called before the first frame update
    void Start()
    {
        image.sprite = spriteArr[Random.Range(0, spriteArr.Length)];

    }

    private void OnEnable()
    {
        LeanTween.rotate(gameObject, new Vector3(0, 0, Random.Range(-90, 90)), 1);
        // Cancels any pending return before scheduling a new one, so re-enabling restarts the
        // two-second timer.
        if (IsInvoking("HideObj"))
            this.CancelInvoke("HideObj");
        Invoke("HideObj", 2);
    }

    // 入池后取消旧的回收, 否则同一个对象会被放入池中两次
    private void OnDisable()
    {
        CancelInvoke("HideObj");
    }

    void HideObj()
    {

        ObjectPool.instance.PutObject(gameObject, 0.5f);
        // Removes the Rigidbody, if one is attached, so the object goes back to the pool without
        // it.
        Destroy(gameObject.GetComponent<Rigidbody>()); ;
    }
}
