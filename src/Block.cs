/*
 * Moves each block down every frame and hides it once it falls out of view. A clearable block that
 * falls out reports its shape to BlockManager, which then clears all active blocks.
 */
using System;
using UnityEngine;

public class Block : MonoBehaviour {
    public int ShapeIndex { get { return shapeIndex; } }
    private int shapeIndex;
    public Sprite[] shapes;
    public Block nextTargetBlock;
    public void SetRandomShape () {
        // Integer Range excludes the upper bound, giving 0 to 4, so shapes needs at least five
        // sprites.
        shapeIndex = UnityEngine.Random.Range (0, 5);
        SpriteRenderer sR = GetComponent<SpriteRenderer> ();
        sR.sprite = shapes[shapeIndex];
    }
    public bool isClearable = true;

    private void Update () {
        transform.position += BlockManager.Instance.BlockSpeed * Vector3.down * Time.deltaTime;
        if (transform.position.y < -3.9f) {
            gameObject.SetActive (false);
            if (!isClearable) return;
            BlockManager.Instance.DecreaseMissingObject(shapeIndex);
            BlockManager.Instance.ClearAllActiveBlocks();
        }
    }

}
