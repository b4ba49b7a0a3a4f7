/*
 * Fades a Text in after Show and, once Period seconds have passed since then, fades it out and
 * deactivates its object. The sign of delta sets the fade direction each frame until alpha reaches
 * 1 or 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class Transparentable : MonoBehaviour {
    public float Speed = 1f;
	public float Period;
    private float showedTime;
    private float delta = 0f;
    Text UIText;

    void Start ()
    {
        UIText = GetComponent<Text>();
    }
	
	void Update ()
    {
        if ((delta > 0f && UIText.color.a < 1f)
			|| (delta < 0f && UIText.color.a > 0f))
        {
            var t = UIText.color;
			t.a += delta * Time.deltaTime * Speed;
            if (t.a >= 1f)
            {
                t.a = 1f;
                delta = 0f;
            }
            if (t.a <= 0f)
            {
                t.a = 0f;
                delta = 0f;
                this.gameObject.SetActive(false);
            }
            UIText.color = t;
        }
		// A Period of zero or less turns off the automatic fade-out.
		if (Period > 0f && Time.time - showedTime > Period)
        {
            if (UIText.color.a > 0f)
            {
                delta = -1f;
            }
        }
	}

    public void Show()
    {
        delta = 1f;
        showedTime = Time.time;
        this.gameObject.SetActive(true);
    }
}
