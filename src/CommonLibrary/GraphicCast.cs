using UnityEngine;
namespace CommonLibrary
{
	/// <summary>
	/// 当たり判定のみ用(射線が通ればOK)GameObject activeをfalseにすると判定が取れなくなる
	/// </summary>
	public class GraphicCast : UnityEngine.UI.Graphic
	{
		/// <summary>
		/// Raises the populate mesh event.
		/// </summary>
		/// <param name="vh">Vh.</param>
		protected override void OnPopulateMesh (UnityEngine.UI.VertexHelper vh)
		{
			// Clearing the vertices after the base fill leaves nothing drawn, but the Graphic
			// still takes raycasts over its rect.
			base.OnPopulateMesh (vh);
			vh.Clear ();
		}
	}
}
