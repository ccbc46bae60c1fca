using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests {
	Scene scene = new Scene();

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
		Vector2 world = CoordinateConverter.ConvertXY(new Vector2(6600000, 500000));
		Near(new Vector3(27, -25), world);
		Near(new Vector3(6600000, 500000), CoordinateConverter.ConvertXYToLEst(world));
		Assert.Equal(0.5, CoordinateConverter.ConvertZ(100), 0.0001);
		Assert.Equal(100, CoordinateConverter.ConvertZToLEst(0.5f), 0.01);
	}
}
