/*
 * xUnit facts that drive a Scene fixture through coordinate conversion, drill profiles, raster
 * sampling, cross-section shader modes and slicing, and the camera's mode switch, orbiter and
 * viewer, checking each result against fixed numbers. xUnit makes a new JobTests, and with it a
 * new Scene, for each fact. Parallel runs are off for the whole assembly because the stub host
 * keeps its object list and input in static fields that every fact reads and writes.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests {
	Scene scene = new Scene();

	/// <summary>
	/// Compares component by component within 0.01, so float rounding does not fail the checks.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual) {
		Assert.Equal(expected.x, actual.x, 0.01);
		Assert.Equal(expected.y, actual.y, 0.01);
		Assert.Equal(expected.z, actual.z, 0.01);
	}

	string ShaderName(Main.LayerName layerName) {
		return scene.turboSlice.GetRenderer(layerName).sharedMaterials[0].shader.name;
	}

	[Fact]
	public void CoordinatesGoToWorldAndBack() {
		// (6600000, 500000) maps to world (27, -25) and back, and a height of 100 maps to 0.5 and
		// back, each within tolerance.
		Vector2 world = CoordinateConverter.ConvertXY(new Vector2(6600000, 500000));
		Near(new Vector3(27, -25), world);
		Near(new Vector3(6600000, 500000), CoordinateConverter.ConvertXYToLEst(world));
		Assert.Equal(0.5, CoordinateConverter.ConvertZ(100), 0.0001);
		Assert.Equal(100, CoordinateConverter.ConvertZToLEst(0.5f), 0.01);
	}

	[Fact]
	public void DrillGivesEachLayerWithElevationAndThickness() {
		// Each layer starts where the one above ends: 0 - 30 = -30 and -30 - 270 = -300, so tops
		// and thicknesses must agree.
		Drill.Layer[] layers = scene.drill.GetProfile(new Vector2(10, -30)).layers;
		Assert.Equal(new[] { "Water", "QP", "Silur" }, layers.Select(l => l.name));
		Assert.Equal(new[] { 0f, -30, -300 }, layers.Select(l => l.z));
		Assert.Equal(new[] { 30f, 270, 700 }, layers.Select(l => l.thickness));
	}

	[Fact]
	public void DrillOutsideTheModelFindsNoLayers() {
		Assert.Empty(scene.drill.GetProfile(new Vector2(80, -30)).layers);
	}

	[Fact]
	public void RasterGivesBilinearColourAndCoordsInvertUV() {
		Color c = scene.raster.GetPixel(new Vector2(38, -58.5f));
		// This point must give exactly (0.5, 0, 0.5, 1), and a point taken to UV and back must
		// land within 0.01 of where it started.
		Assert.Equal(new[] { 0.5, 0, 0.5, 1 }, new double[] { c.r, c.g, c.b, c.a });
		Near(new Vector3(10, -30), scene.raster.GetCoords(scene.raster.GetUV(new Vector2(10, -30))));
	}

	[Fact]
	public void RasterOutsideItsExtentsIsClear() {
		Assert.Equal(Color.clear, scene.raster.GetPixel(new Vector2(0, -46)));
	}

	[Fact]
	public void SectionModesSetShadersAndEnabledModeWritesThePlane() {
		scene.Plane(new Vector3(20, 0, -30), 30);
		Material material = scene.turboSlice.GetRenderer(Main.LayerName.QP).sharedMaterials[0];
		// A point 5 along the plane's forward and 1 along its up lies in the plane, so _Rotation
		// must take it to an x equal to section_depth.
		Vector3 onPlane = scene.plane.position + scene.plane.forward * 5 + scene.plane.up;
		Assert.Equal(material.GetFloat("section_depth"), material.GetMatrix("_Rotation").MultiplyPoint(onPlane).x, 0.001);
		// Deactivate gives a different shader depending on the mode before it: the first call
		// gives Disabled, the call after Activate gives DisabledDouble.
		scene.crossSection.Deactivate();
		Assert.Equal("Bumped/Disabled", ShaderName(Main.LayerName.QP));
		scene.crossSection.Activate();
		Assert.Equal("Bumped/Active", ShaderName(Main.LayerName.QP));
		scene.crossSection.Deactivate();
		Assert.Equal("Bumped/DisabledDouble", ShaderName(Main.LayerName.QP));
		scene.crossSection.Enable();
		Assert.Equal("Bumped/Enabled", ShaderName(Main.LayerName.QP));
		Assert.Equal("Diffuse/Enabled", ShaderName(Main.LayerName.Water));
	}

	[Fact]
	public void BumpedShadersTurnOffAndBackOn() {
		scene.crossSection.useBumpedShaders = false;
		Assert.False(scene.crossSection.useBumpedShaders);
		Assert.Equal("Diffuse/Enabled", ShaderName(Main.LayerName.QP));
		scene.crossSection.useBumpedShaders = true;
		Assert.True(scene.crossSection.useBumpedShaders);
		Assert.Equal("Bumped/Enabled", ShaderName(Main.LayerName.QP));
	}

	[Fact]
	public void DisabledGroupFallsBack() {
		scene.crossSection.shaderGroups[0].enabled = false;
		scene.crossSection.Disable();
		Assert.Equal("Diffuse/Disabled", ShaderName(Main.LayerName.QP));
	}

	[Fact]
	public void DoubleSlicesTheLayersAndDisableRemovesTheSlices() {
		scene.Plane(new Vector3(20, 0, -30), 0);
		scene.crossSection.DisableDouble();
		// A second DisableDouble must leave the object count unchanged, so old slices are replaced
		// rather than piled up.
		int objects = Player.objects.Count;
		scene.crossSection.DisableDouble();
		Assert.Equal(objects, Player.objects.Count);
		foreach(CrossSectionTurboSlice.SliceTarget target in scene.turboSlice.targets) {
			Assert.True(target.slice != null && target.activeRenderer.enabled && !target.renderer.enabled);
			// The plane sits at x 20, so each slice's right edge is 20 while its left edge stays
			// that of the whole layer.
			Assert.Equal(20, target.activeRenderer.bounds.max.x, 0.001);
			Assert.Equal(target.renderer.bounds.min.x, target.activeRenderer.bounds.min.x, 0.001);
		}
		// Turning QP off as a slice target hides its renderer, and Disable then clears every slice
		// and re-shows each layer except QP.
		scene.turboSlice.SetSliceTarget(Main.LayerName.QP, false);
		Assert.False(scene.turboSlice.GetRenderer(Main.LayerName.QP).enabled);
		scene.crossSection.Disable();
		Assert.All(scene.turboSlice.targets, t => Assert.True(t.slice == null && t.renderer.enabled == (t.layerName != Main.LayerName.QP)));
	}

	[Fact]
	public void LayerThePlaneMissesShowsWholeOnlyOnTheVisibleSide() {
		CrossSectionTurboSlice.SliceTarget water = scene.turboSlice.targets[0];
		// The water layer is never sliced by a plane at x 35: it shows whole with 0 and is hidden
		// with 180.
		scene.Plane(new Vector3(35, 0, -30), 0);
		scene.crossSection.DisableDouble();
		Assert.True(water.slice == null && water.renderer.enabled);
		scene.Plane(new Vector3(35, 0, -30), 180);
		scene.crossSection.DisableDouble();
		Assert.True(water.slice == null && !water.renderer.enabled);
	}

	[Fact]
	public void ModeSwitchEasesToTheNewMode() {
		Vector3 start = scene.camera.transform.position;
		scene.controller.SetMode(1);
		// After 12 frames the field of view is part way along; after 26 in all the camera sits on
		// the viewer's target with field of view 30 and the viewer's clip plane.
		scene.Frames(12);
		Assert.InRange(scene.camera.fieldOfView, 30.5f, 44.5f);
		Assert.NotEqual(start, scene.camera.transform.position);
		scene.Frames(14);
		Near(scene.viewer.target.position, scene.camera.transform.position);
		Assert.Equal(30, scene.camera.fieldOfView);
		Assert.Equal(scene.viewer.clipNear, scene.camera.nearClipPlane);
	}

	[Fact]
	public void CameraIsFrozenWhileTheUIOrAToolIsUsed() {
		Vector3 start = scene.camera.transform.position;
		scene.main.references.uiInterface.isUsed = true;
		scene.SwitchMode(1);
		scene.main.references.uiInterface.isUsed = false;
		// While a tool is marked in use for 30 frames the camera must not move at all; once
		// released, 30 more frames bring it onto the viewer's target.
		scene.main.tools.isUsed = true;
		scene.Frames(30);
		Assert.Equal(start, scene.camera.transform.position);
		scene.main.tools.isUsed = false;
		scene.Frames(30);
		Near(scene.viewer.target.position, scene.camera.transform.position);
	}

	[Fact]
	public void OrbiterRotatesPansAndZoomsWithMouseAndTouch() {
		// After this drag the yaw is 35 and the near clip plane 9.075; the pan that follows must
		// move the target by 2.4.
		scene.Mouse("0", 1, 0, 0, 5);
		Assert.Equal(35, scene.camera.transform.eulerAngles.y, 0.01);
		Assert.Equal(9.075, scene.camera.nearClipPlane, 0.01);
		Vector3 target = scene.orbiter.target.position;
		scene.Mouse("1", 1, 0, 0, 1);
		Assert.Equal(2.4, Vector3.Distance(target, scene.orbiter.target.position), 0.001);
		scene.Mouse("-", 0, 0, -1, 1);
		Assert.Equal(96, scene.orbiter.distance, 0.01);
		Near(scene.orbiter.target.position + scene.camera.transform.rotation * new Vector3(0, 0, -96), scene.camera.transform.position);
		// One touch drag turns the yaw from 35 to 45.5; two touches then change the distance from
		// 96 to somewhere in 80 to 95.
		scene.Touches(new[] { new Vector2(10, 0) }, 5);
		Assert.Equal(45.5, scene.camera.transform.eulerAngles.y, 0.01);
		Assert.Equal(25.205, scene.camera.nearClipPlane, 0.01);
		scene.Touches(new[] { new Vector2(-10, 0), new Vector2(10, 0) }, 5);
		Assert.InRange(scene.orbiter.distance, 80, 95);
	}

	[Fact]
	public void OrbiterClampsDistancePitchAndPan() {
		// Distance stops at 100 one way and 15 the other, pitch at 70, and the pan at 90 from (40,
		// -1.5, -30).
		scene.Mouse("-", 0, 0, -1, 10);
		Assert.Equal(100, scene.orbiter.distance);
		scene.Mouse("-", 0, 0, 1, 20);
		Assert.Equal(15, scene.orbiter.distance);
		scene.Mouse("0", 0, -20, 0, 5);
		Assert.Equal(70, scene.camera.transform.eulerAngles.x, 0.01);
		scene.Mouse("2", 100, 0, 0, 10);
		Assert.Equal(90, Vector3.Distance(new Vector3(40, -1.5f, -30), scene.orbiter.target.position), 0.01);
	}

	[Fact]
	public void ViewerPansAndZoomsInThePlaneFrameAndResets() {
		// With this plane, panning and zooming move the viewer's target in the plane's frame, and
		// switching back to mode 0 restores the target's starting localPosition.
		scene.Plane(new Vector3(30, 0, -40), 90);
		scene.SwitchMode(1);
		Vector3 start = scene.viewer.target.localPosition;
		scene.Mouse("0", -0.1f, 0, 0, 1);
		Near(new Vector3(35, -10, -90), scene.camera.transform.position);
		scene.Touches(new[] { new Vector2(-10, 0), new Vector2(10, 0) }, 5);
		Assert.InRange(scene.viewer.target.localPosition.x, 10, 49);
		scene.Mouse("-", 0, 0, 0.1f, 1);
		Assert.Equal(9.99, scene.viewer.target.localPosition.x, 0.001);
		scene.SwitchMode(0);
		Assert.Equal(start, scene.viewer.target.localPosition);
	}

	[Fact]
	public void ViewerClampsItsZoomAndPan() {
		scene.SwitchMode(1);
		scene.Mouse("-", 0, 0, -1, 5);
		scene.Mouse("0", 10, 10, 0, 5);
		Near(new Vector3(100, -51, -70), scene.viewer.target.localPosition);
	}
}
