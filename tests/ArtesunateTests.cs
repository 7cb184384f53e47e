/*
 * Checks each library step on small inputs worked by hand, from the single-dose formulas through
 * the stacked tables to the per-age decay. Vectors are compared to nine decimal places.
 */
using System;
using AntimalarialDrug;
using MathNet.Numerics.LinearAlgebra;
using Xunit;

public class ArtesunateTests
{
	static Matrix<double> M (double[,] a)
	{
		return Matrix<double>.Build.DenseOfArray (a);
	}

	static void Near (double[] expected, Vector<double> actual)
	{
		// The length is checked before the elements, so a short result cannot pass.
		Assert.Equal (expected.Length, actual.Count);
		for (int n = 0; n < expected.Length; n++) {
			Assert.Equal (expected [n], actual [n], 9);
		}
	}

	[Fact]
	public void EfficacyIsSigmoidEmax ()
	{
		// With concentration and Hill exponent both 2, half-effect 1, bottom 0 and top 100:
		// 100·2²/(1²+2²) = 80.
		Assert.Equal (80, Artesunate.Efficacy (2, 2, 1, 0, 100), 9);
	}

	[Fact]
	public void ConcentrationRisesThenDecays ()
	{
		// The peak is 10 at time 2. Halfway up at time 1 gives 5, and two hours past the peak at
		// rate 0.5 gives 10·e⁻¹.
		Assert.Equal (5, Artesunate.ConcentrationAt (1, 2, 10, 0.5), 9);
		Assert.Equal (10 / Math.E, Artesunate.ConcentrationAt (4, 2, 10, 0.5), 9);
	}

	[Fact]
	public void DoseResponseAddsEachNewDoseAtItsBoundary ()
	{
		// Two doses three hours apart with a one-hour half-life give six hourly rows. Row 3 holds
		// 7.5 rather than the 2.5 the first dose alone would leave.
		var r = Artesunate.DoseResponse (1, 10, Math.Log (2), 1, 5, 0, 100, 3, 2);
		Near (new double[] { 0, 10, 5, 7.5, 10, 5 }, r.Column (0));
		Assert.Equal (60, r [3, 1], 9);
	}

	[Fact]
	public void BigDoseResponsePutsStagesSideBySide ()
	{
		// The shared first column is kept once, followed by the second column of each stage in
		// order.
		var big = Artesunate.BigDoseResponse (M (new double[,] { { 1, 10 }, { 2, 20 } }), M (new double[,] { { 1, 30 }, { 2, 40 } }), M (new double[,] { { 1, 50 }, { 2, 60 } }));
		Assert.Equal (M (new double[,] { { 1, 10, 30, 50 }, { 2, 20, 40, 60 } }), big);
	}

	[Fact]
	public void KiIsLog10OfSurvivalOverT ()
	{
		// A 90% response after one hour leaves 10% survivors, so −log10(0.1)/1 = 1; a 100%
		// response leaves none and gives infinity.
		var ki = Artesunate.Ki (1, M (new double[,] { { 0, 90 }, { 0, 100 } }));
		Assert.Equal (1, ki [0], 9);
		Assert.Equal (double.PositiveInfinity, ki [1]);
		var big = Artesunate.BigKi (ki, 2 * ki, 3 * ki);
		Near (new double[] { 1, 2, 3 }, big.Row (0));
	}

	[Fact]
	public void WhichRTSMarksInclusiveOneBasedBounds ()
	{
		var rts = Artesunate.WhichRTS (1, 2, 3, 4, 5, 6);
		// Ages 1–2 get code 1, 3–4 code 2, 5–6 code 3, and every other age gets 0.
		Assert.Equal (new double[] { 1, 1, 2, 2, 3, 3, 0 }, rts.SubVector (0, 7).ToArray ());
		Assert.Equal (0, rts [47]);
		// Where ranges overlap the later stage's code wins, as ages 6 and 10 show.
		var overlap = Artesunate.WhichRTS (1, 8, 6, 10, 10, 12);
		Assert.Equal (new double[] { 1, 2, 3 }, new[] { overlap [0], overlap [5], overlap [9] });
	}

	[Fact]
	public void FdecayKillsByStageColumnAndSparesCodeZero ()
	{
		var rts = Vector<double>.Build.DenseOfArray (new double[] { 2, 0 });
		var dist = Vector<double>.Build.DenseOfArray (new double[] { 100, 100 });
		var ki = M (new double[,] { { 9, 9, 9 }, { 9, 1, 9 } });
		// Code 2 reads the second rate column of time row 1, which is 1, so 100 becomes 100/e;
		// code 0 leaves its count untouched.
		Assert.Equal (100 / Math.E, Artesunate.Fdecay (0, 1, rts, dist, ki), 9);
		Assert.Equal (100, Artesunate.Fdecay (1, 1, rts, dist, ki));
	}

	[Fact]
	public void ObservedTimeGivesTheFirstPoints ()
	{
		Assert.Equal (new double[] { 0, 2, 4, 6, 8, 12, 18 }, Artesunate.ObservedTime (7).ToArray ());
	}
}
