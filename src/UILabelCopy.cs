/*
 * Copies copybase's text into label whenever the two differ. With runonce set, the component
 * disables itself after the first copy.
 */
using UnityEngine;

public class UILabelCopy : MonoBehaviour
{
  [SerializeField]
  private UILabel label;
  [SerializeField]
  private UILabel copybase;
  [SerializeField]
  private bool runonce = true;

  private void Update()
  {
    if (this.label == null || this.copybase == null || this.label.text == this.copybase.text)
      return;
    this.label.text = this.copybase.text;
    if (!this.runonce)
      return;
    this.enabled = false;
  }
}
