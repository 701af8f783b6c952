using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
public class VRDbgTmp {
	readonly ITestOutputHelper o; public VRDbgTmp(ITestOutputHelper o) { this.o = o; }
	[Fact] public void Dbg() {
		Play.Start("VRMainMenu"); Play.Seconds(0.6f);
		var tc = EngineHost.Objects.Select(g => g.GetComponent<TrajectoryController>()).First(c => c != null);
		tc.trajectoryStart = EngineHost.Objects.Select(g => g.GetComponent<VRPaws>()).First(c => c != null).transform;
		tc.Show(6, 2, tc.throwThing.GetComponent<Collider>());
		foreach (var p in tc.trajectoryCurve) if (p.y < 0.2f) o.WriteLine(p.ToString());
	}
}
