using UnityEngine;
using Xunit;

/// <summary>Stage flow with the HUD (job 16), items (23), hostages (24), pinball (30) and the parallax layers (32).</summary>
public class StageTests
{
	[Fact]
	public void PttLayersFollowTheirCamera()
	{
		Host.Reset();
		GameObject camera = new GameObject( "CameraInTower" );
		camera.transform.position = new Vector3( 0f, 10f, 0f );
		GameObject layerY = new GameObject( "layerY" ), layerXY = new GameObject( "layerXY" );
		layerY.transform.position = new Vector3( 2f, 4f, 5f );
		layerXY.transform.position = new Vector3( -1f, 4f, 5f );
		layerY.AddComponent<ptt_y_move>().CameraInTower = camera;
		layerXY.AddComponent<ptt_xy_move>().CameraInTower = camera;
		Host.Step();

		// The gap to the camera taken at Start is kept as the camera moves.
		camera.transform.position = new Vector3( 3f, 15f, 0f );
		Host.Step();
		Assert.Equal( new Vector3( 2f, 9f, 5f ), layerY.transform.position );
		Assert.Equal( new Vector3( 2f, 9f, 5f ), layerXY.transform.position );

		// A layer with no camera stays where it is.
		GameObject still = new GameObject( "still" );
		still.transform.position = new Vector3( 1f, 2f, 3f );
		still.AddComponent<ptt_x_move>();
		Host.Step();
		Assert.Equal( new Vector3( 1f, 2f, 3f ), still.transform.position );
		Assert.Empty( Host.Errors );
	}
}
