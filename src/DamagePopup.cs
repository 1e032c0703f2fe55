/*
 * Floating damage number. Setup writes the value and starts an upward drift, and Update slows the
 * drift, waits one second, then fades the text and destroys the popup.
 */
using TMPro;
using UnityEngine;

public class DamagePopup : MonoBehaviour
{
    public TextMeshProUGUI textMesh;
    private float disappearTimer;
    private Color textColor;
    private Vector3 moveVector;

    public void Setup(int damageAmount)
    {
        textMesh.SetText(damageAmount.ToString());
        textColor = textMesh.color;
        disappearTimer = 1f;
        moveVector = new Vector3(0, 1) * 20f;
    }

    void Update()
    {
        transform.position += moveVector * Time.deltaTime;
        // Shrinks the speed at a rate of 8 per second, starting from 20 units per second; at 60
        // fps each frame keeps about 87% of it.
        moveVector -= moveVector * 8f * Time.deltaTime;

        disappearTimer -= Time.deltaTime;
        if (disappearTimer <= 0f)
        {
            float disappearSpeed = 3f;
            textColor.a -= disappearSpeed * Time.deltaTime;
            textMesh.color = textColor;

            if (textColor.a <= 0f)
            {
                Destroy(gameObject);
            }
        }
    }
}
