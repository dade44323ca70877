/*
 * Each frame, compares the UIPanel's startingRenderQueue with the last value seen. When it
 * changes, the new value goes to renderQueue and to every material on this object's renderer, so
 * widgets outside the panel draw in step with it.
 */
using UnityEngine;

/// <summary>
/// UIPanelが持っているRenderQueueを、
/// Panel外の他のウィジェットのRenderQueueに反映させる
/// </summary>
public class NGUIRenderQueueSync : MonoBehaviour 
{
	public int renderQueue;

	private int old_renderqueue;
	private UIPanel panel;
	
	private void Awake()
	{
		panel = GetComponent<UIPanel>();
		
		old_renderqueue = panel.startingRenderQueue;
		renderQueue = old_renderqueue;
	}

	private void Update()
	{
		int cur = panel.startingRenderQueue;
		if( old_renderqueue != cur ){
			old_renderqueue = cur;

			renderQueue = cur;

			Renderer rend = renderer;
			if( rend != null ){
				Material[] mats = rend.materials;
				for (int i = 0;i < mats.Length;i++) {
					if (mats[i] != null) {
						mats[i].renderQueue = renderQueue;
					}
				}
			}
		}
	}
}
