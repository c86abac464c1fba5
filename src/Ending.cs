/*
 * Runs the ending screen. It starts the ending music, swaps which of two labels is visible every
 * six seconds, and backToMain loads the "Main" scene.
 */
using UnityEngine;

public class Ending : MonoBehaviour {
    public GameObject label1;

    public GameObject label2;

    bool triger;

    float cnt;

    public MyMainSound sound;

    float time= 6.0f;

    void Start() {
        sound.playBGMEnding();
    }

    void Update() {
        cnt += Time.deltaTime;

        if (cnt >= time) {
            triger = !triger;

            if (triger)
            {
                label1.SetActive(false);
                label2.SetActive(true);
            }
            else
            {
                label1.SetActive(true);
                label2.SetActive(false);
            }

            // The timer resets to zero instead of subtracting six seconds, so any overshoot in the
            // triggering frame is dropped.
            cnt = 0.0f;
        }

    }
    public void backToMain() {
        Application.LoadLevel("Main");
    }
 }
