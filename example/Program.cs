/*
 * Builds hourly concentration and response tables for three parasite stages under repeated doses,
 * and turns each stage's response column into killing rates. It gives each of 48 ages a stage
 * code, then prints at each observed time the concentration, the three responses and the parasites
 * left summed over all ages.
 */
using System;
using AntimalarialDrug;
using MathNet.Numerics.LinearAlgebra;

namespace Example
{
	// Runs the library's chain once: dose response per stage, killing rates, stages of the ages, and decay.
	public static class Program
	{
		public static void Main ()
		{
			// Doses every 24 hours, three times, so each table holds 24·3 = 72 rows.
			int everyH = 24, nDrug = 3;
			var ring = Artesunate.DoseResponse (1, 2000, 0.7, 2, 100, 0, 99.9, everyH, nDrug);
			var troph = Artesunate.DoseResponse (1, 2000, 0.7, 3, 50, 0, 99.99, everyH, nDrug);
			var schi = Artesunate.DoseResponse (1, 2000, 0.7, 1.5, 200, 0, 99, everyH, nDrug);
			var big = Artesunate.BigDoseResponse (ring, troph, schi);
			var bigKi = Artesunate.BigKi (Artesunate.Ki (1, ring), Artesunate.Ki (1, troph), Artesunate.Ki (1, schi));
			// Ages 1–26 get the ring code, 27–38 the trophozoite code and 39–48 the schizont code.
			var rts = Artesunate.WhichRTS (1, 26, 27, 38, 39, 48);
			var paraDist = Vector<double>.Build.Dense (48, 1000);
			var times = Artesunate.ObservedTime (31);
			Console.WriteLine ("time\tconc\tring\ttroph\tschi\tparasites");
			foreach (double t in times) {
				// The time is truncated to a row index, and any observed time past row 71 ends the
				// loop.
				int row = (int) t;
				if (row >= big.RowCount) {
					break;
				}
				double sum = 0;
				for (int age = 0; age < 48; age++) {
					sum += Artesunate.Fdecay (age, row, rts, paraDist, bigKi);
				}
				Console.WriteLine ("{0}\t{1:F1}\t{2:F2}\t{3:F2}\t{4:F2}\t{5:F1}", t, big [row, 0], big [row, 1], big [row, 2], big [row, 3], sum);
			}
		}
	}
}
