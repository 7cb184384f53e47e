/*
 * Models drug action over time. A piecewise concentration curve feeds a sigmoid efficacy curve,
 * DoseResponse tabulates both hourly across repeated doses, and BigDoseResponse joins three such
 * tables. Ki turns efficacy percentages into log10 rates, BigKi stacks them as columns, and Fdecay
 * applies one column to one age bin chosen through WhichRTS's 48-slot map.
 */
using MathNet.Numerics.Distributions;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using System;

namespace AntimalarialDrug
{
	//Artesunate
    public class Artesunate
    {		
			/// <summary>
			/// At concentration equal to EC50 the result is Emax/2; larger gamma steepens the rise.
			/// </summary>
			public static double Efficacy (double concentration, double gamma, double EC50, double Emin, double Emax)				
			{
				return Emax * Math.Pow (concentration, gamma) / (
					Math.Pow (concentration, gamma) + Math.Pow (EC50, gamma));
			}

			public static double ConcentrationAt (double t, double xm, double ym, double ke)
			{
				double c;

				// Linear rise from 0 at t=0 to ym at t=xm, then first-order decay; ym=10, xm=2
				// gives 5 at t=1.
				if (t <= xm) {
					c = ym - ym / xm * (xm - t);
				} else {
					c = ym * Math.Exp (-ke * (t - xm));
				}
				return c;
			}				

			public static Matrix<double> DoseResponse (double xm, double ym, double ke, double gamma, double EC50, double Emin, double Emax, int EveryH, int NDrug)
			{
				int NRow = EveryH * NDrug;
				double DrugConc = 0;
				Matrix<double> outDoseResponse = Matrix<double>.Build.Dense (NRow, 2);
				int h = 0;
				int dose = 1;
				for (int N = 0; N < NRow; N++) {
					if (h != EveryH) {				
						DrugConc = ConcentrationAt (h, xm, ym, ke);

						outDoseResponse [N, 0] = DrugConc;
						outDoseResponse [N, 1] = Efficacy (DrugConc, gamma, EC50, Emin, Emax);			
					}
					// h counts hours since the latest dose; at h equal to EveryH the row adds the
					// curve value at EveryH to the previous row's concentration, and h restarts so
					// the next row is hour 1 again.
					if (h == EveryH && dose < NDrug) {
						dose++;
						DrugConc = DrugConc + ConcentrationAt (h, xm, ym, ke);

						outDoseResponse [N, 0] = DrugConc;
						outDoseResponse [N, 1] = Efficacy (DrugConc, gamma, EC50, Emin, Emax);
						h = 0;
					}
					h++;
				}
				return outDoseResponse;
			}				

			/// <summary>
			/// Row counts must match; only ring supplies concentration, the others only efficacy.
			/// </summary>
			public static Matrix<Double> BigDoseResponse (Matrix<Double> ringDoseResp, Matrix<Double> tropDoseResp, Matrix<Double> schiDoseResp)
			{	
				int npoints = ringDoseResp.RowCount;
				Matrix<Double> outBigDResp = Matrix<Double>.Build.Dense (npoints, 4);				
				outBigDResp.SetSubMatrix (0, 0, ringDoseResp);
				outBigDResp.SetColumn (2, tropDoseResp.Column (1));
				outBigDResp.SetColumn (3, schiDoseResp.Column (1));
				return outBigDResp;
			}

			public static Vector<double> Ki (double T, Matrix<double> ECls)
			{
				int rows = ECls.RowCount;
				Vector<double> output = Vector<double>.Build.Dense (rows);
				for (int n = 0; n < rows; n++) {
					// Column 1 is a percentage: 90 with T=1 gives log10(10)=1, and 100 gives
					// infinity.
					output [n] = 1 / T * Math.Log10 (100 / (100 - ECls [n, 1]));
				}
				return output;
			}

			public static Matrix<double> BigKi (Vector<double> rKi, Vector<double> tKi, Vector<double> sKi)
			{
				int rows = rKi.Count;
				Matrix<double> outMatrix = Matrix<double>.Build.Dense (rows, 3);
				for (int n = 0; n < rows; n++) {
					outMatrix [n, 0] = rKi [n];
					outMatrix [n, 1] = tKi [n];
					outMatrix [n, 2] = sKi [n];
				}
				return outMatrix;
			}

			public static double Fdecay (int age, int attime, Vector<double> RTSls, Vector<double> ParaDist, Matrix<double> bigKi)
			{
				double val = ParaDist [age];

				// Codes 1 to 3 pick the rate column; any other code leaves the value unscaled.
				switch (Convert.ToInt32 (RTSls [age])) {
				case 1:
					val *= Math.Exp (-bigKi [attime, 0]);
					break;
				case 2:
					val *= Math.Exp (-bigKi [attime, 1]);
					break;
				case 3:
					val *= Math.Exp (-bigKi [attime, 2]);
					break;
				default:
					break;
				}
				return val;
			}
			public static Vector<double> WhichRTS(int rb, int re, int tb, int te, int sb, int se){
				Vector<double> RTS = Vector<double>.Build.Dense (48);
				for (int n = 0; n < 48; n++) {
					// Begins are 1-based and ends inclusive, so rb=1, re=10 marks slots 0 to 9;
					// later ranges overwrite overlaps.
					if(rb-1<=n && n < re){
						RTS [n] = 1;
					}
					if(tb-1<=n && n < te){
						RTS [n] = 2;
					}
					if(sb-1<=n && n < se){
						RTS [n] = 3;
					}
				}
				return RTS;
			}
			public static Vector<double> ObservedTime(int NPoints){
				double[] tObs = {0, 2, 4, 6, 8, 12, 18, 24, 30, 36, 42, 48, 54, 60, 66, 72, 78, 84, 90, 96, 102, 108, 114, 120, 126, 132, 138, 144, 150, 156, 162 };
				Vector<double> RomanStd = Vector<double>.Build.Dense (NPoints);
				// NPoints above 31 reads past the table and throws.
				for (int n = 0; n < NPoints; n++) {
					RomanStd[n] = tObs[n];
				}
				return RomanStd;
			}
    }
}
