/*
 * Sets the isGrayScale float on each listed renderer's materials, which have that property, to
 * show a model gray or in colour.
 */
using UnityEngine;

public class AnimalUI : MonoBehaviour {
	public Renderer[] GrayScaleRenderer;

	private Material[] grayScaleMaterial;

	public void SetGrayScale(bool isGray) {
		if(this.GrayScaleRenderer != null && this.GrayScaleRenderer.Length > 0) {
			this.grayScaleMaterial = new Material[this.GrayScaleRenderer.Length];
			for(int i=0; i<this.GrayScaleRenderer.Length; i++) {
				// Materials are re-read from the renderers on every call before being changed.
				this.grayScaleMaterial[i] = this.GrayScaleRenderer[i].material;
			}
		}

		if(this.grayScaleMaterial != null) {
			for(int j=0; j<this.grayScaleMaterial.Length; j++) {
				if(this.grayScaleMaterial[j].HasProperty("isGrayScale")) {
					this.grayScaleMaterial[j].SetFloat("isGrayScale", isGray ? 1.0f : 0.0f);
				}
			}
		}
	}
}
