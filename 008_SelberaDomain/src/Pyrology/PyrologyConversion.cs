/*
 * Converts between temperature and sensor output for thermocouple types (mV) and platinum or
 * copper resistance thermometers (ohms), using piecewise polynomials held in static coefficient
 * arrays that the methods only read. Graduation_T_E is the forward core: it picks a coefficient
 * array by type name and temperature band and evaluates it, and every other method builds on it.
 * Graduation_E_T inverts it numerically, sending thermocouple names to Pyod_E_T and pt or cu names
 * to E_T, which both bisect a temperature bracket by repeated forward calls, while
 * Graduation_E_T_Pyod evaluates separate inverse polynomials directly. The overloads with cold-end
 * arguments fold a cold-junction emf into the value before or after conversion. Failure is
 * reported by returning ErrValue, which callers test by exact comparison.
 */
using System;

namespace Selbera.Domain.Pyrology
{
    public class PyrologyConversion
    {
        // 分度表数据信息

        // S6个系数
        private static double[] S1 = new double[] {
            0,
            0.00540313308631,
            1.2593428974e-05,
            -2.32477968689e-08,
            3.22028823036e-11,
            -3.31465196389e-14,
            2.55744251786e-17,
            -1.25068871393e-20,
            2.71443176145e-24
        };
        /// <summary>
        /// Coefficients are stored lowest power first: Graduation_T_E adds entry i times gTMP to
        /// the power i. For type S, S1 serves -50 to 1064.18, S2 above that up to 1664.5 and S3 up
        /// to 1768.1.
        /// </summary>
        private static double[] S2 = new double[] {
            1.32900444085,
            0.00334509311344,
            6.54805192818e-06,
            -1.64856259209e-09,
            1.29989605174e-14
        };
        private static double[] S3 = new double[] {
            146.628232636,
            -0.258430516752,
            0.000163693574641,
            -3.30439046987e-08,
            -9.43223690612e-15
        };

        // R6个系数
        private static double[] R1 = new double[] {
            0,
            0.00528961729765,
            1.39166589782e-05,
            -2.38855693017e-08,
            3.56916001063e-11,
            -4.62347666298e-14,
            5.00777441034e-17,
            -3.73105886191e-20,
            1.57716482367e-23,
            -2.81038625251e-27
        };
        /// <summary>
        /// R1 to R3 split the temperature range at the same points as S1 to S3, 1064.18 and 1664.5.
        /// </summary>
        private static double[] R2 = new double[] {
            2.95157925316,
            -0.00252061251332,
            1.59564501865e-05,
            -7.64085947576e-09,
            2.05305291024e-12,
            -2.93359668173e-16
        };
        private static double[] R3 = new double[] {
            152.232118209,
            -0.268819888545,
            0.000171280280471,
            -3.45895706453e-08,
            -9.34633971046e-15
        };

        // B6个系数
        private static double[] B1 = new double[] {
            0,
            -0.00024650818346,
            5.9040421171e-06,
            -1.3257931636e-09,
            1.5668291901e-12,
            -1.694452924e-15,
            6.2990347094e-19
        };
        /// <summary>
        /// B1 serves -50 through 630.615 and B2 above that up to 1820; both are plain power series
        /// in gTMP.
        /// </summary>
        private static double[] B2 = new double[] {
            -3.8938168621,
            0.02857174747,
            -8.4885104785e-05,
            1.5785280164e-07,
            -1.6835344864e-10,
            1.1109794013e-13,
            -4.4515431033e-17,
            9.8975640821e-21,
            -9.3791330289e-25
        };

        // BS6个系数
        private static double[] BS1 = new double[] {
            -0.2392659,
            0.005768248,
            -5.445748e-07,
            -2.87898e-10,
            2.066655e-13,
            -6.980186e-17,
            0,
            0,
            0
        };

        // K 2个分段线
        // -270-0度
        private static double[] K1 = new double[] {
            0,
            0.039450128025,
            2.3622373598e-05,
            -3.2858906784e-07,
            -4.9904828777e-09,
            -6.7509059173e-11,
            -5.7410327428e-13,
            -3.1088872894e-15,
            -1.0451609365e-17,
            -1.9889266878e-20,
            -1.6322697486e-23
        };
        // 0-1372度
        private static double[] K2 = new double[] {
            -0.017600413686,
            0.038921204975,
            1.8558770032e-05,
            -9.9457592874e-08,
            3.1840945719e-10,
            -5.6072844889e-13,
            5.6075059059e-16,
            -3.2020720003e-19,
            9.7151147152e-23,
            -1.2104721275e-26,
            0.1185976,
            -0.0001183432,
            2.71828182845905
        };

        // N 2个分段线
        private static double[] N1 = new double[] {
            0,
            0.026159105962,
            1.0957484228e-05,
            -9.3841111554e-08,
            -4.6412039759e-11,
            -2.6303357716e-12,
            -2.2653438003e-14,
            -7.6089300791e-17,
            -9.3419667835e-20
        };
        /// <summary>
        /// N1 serves -270 through 0 and N2 above 0 up to 1300; both start with a zero constant
        /// term, so a temperature of exactly 0 gives 0 from N1.
        /// </summary>
        private static double[] N2 = new double[] {
            0,
            0.025929394601,
            1.571014188e-05,
            4.3825627237e-08,
            -2.52611697994e-10,
            6.4311819339e-13,
            -1.0063471519e-15,
            9.9745338992e-19,
            -6.0863245607e-22,
            2.0849229339e-25,
            -3.0682196151e-29
        };

        // E 2个分段线
        private static double[] E1 = new double[] {
            0,
            0.058665508708,
            4.5410977124e-05,
            -7.7998048686e-07,
            -2.5800160843e-08,
            -5.9452583057e-10,
            -9.3214058667e-12,
            -1.0287605534e-13,
            -8.0370123621e-16,
            -4.3979497391e-18,
            -1.6414776355e-20,
            -3.9673619516e-23,
            -5.5827328721e-26,
            -3.4657842013e-29
        };
        /// <summary>
        /// E1 serves -270 through 0 and E2 above 0 up to 1000; Math.Pow(0, 0) is 1, so at 0 only
        /// the zero first entry contributes.
        /// </summary>
        private static double[] E2 = new double[] {
            0,
            0.05866550871,
            4.5032275582e-05,
            2.8908407212e-08,
            -3.3056896652e-10,
            6.502440327e-13,
            -1.9197495504e-16,
            -1.2536600497e-18,
            2.1489217569e-21,
            -1.4388041782e-24,
            3.5960899481e-28
        };

        // J 2个分段线
        private static double[] J1 = new double[] {
            0,
            0.050381187815,
            3.047583693e-05,
            -8.568106572e-08,
            1.3228195295e-10,
            -1.7052958337e-13,
            2.0948090697e-16,
            -1.2538395336e-19,
            1.5631725697e-23
        };
        /// <summary>
        /// J1 serves -270 through 760 and J2 above 760 up to 1200.
        /// </summary>
        private static double[] J2 = new double[] {
            296.45625681,
            -1.4976127786,
            0.0031787103924,
            -3.1847686701e-06,
            1.5720819004e-09,
            -3.0691369056e-13
        };

        // T 2个分段线
        private static double[] T1 = new double[] {
            0,
            0.038748106364,
            4.4194434347e-05,
            1.1844323105e-07,
            2.0032973554e-08,
            9.0138019559e-10,
            2.2651156593e-11,
            3.6071154205e-13,
            3.8493939883e-15,
            2.8213521925e-17,
            1.4251594779e-19,
            4.8768662286e-22,
            1.079553927e-24,
            1.3945027062e-27,
            7.9795153927e-31
        };
        /// <summary>
        /// T1 serves -270 through 0 and T2 above 0 up to 400; at gTMP = 1 every power is 1, so T2's
        /// entries sum to about 0.03878.
        /// </summary>
        private static double[] T2 = new double[] {
            0,
            0.038748106364,
            3.329222788e-05,
            2.0618243404e-07,
            -2.1882256846e-09,
            1.0996880928e-11,
            -3.0815758772e-14,
            4.547913529e-17,
            -2.7512901673e-20
        };

        // Pt 2个分段线
        private static double[] Pt100 = new double[] {
            100,
            0.0039083,
            -5.775e-07,
            -4.183e-12
        };
        private static double[] Pt10 = new double[] {
            10,
            0.0039083,
            -5.775e-07,
            -4.183e-12
        };
        private static double[] Cu100 = new double[] {
            100,
            0.00428,
            -9.31e-08,
            1.23e-09
        };
        private static double[] Cu50 = new double[] {
            50,
            0.00428,
            -9.31e-08,
            1.23e-09
        };


        //------------------------------------------------------------

        // S1
        private static double[] SE1 = new double[] {
            0,
            184.94946,
            -80.050406,
            102.23743,
            -152.24859,
            188.82134,
            -159.08594,
            82.302788,
            -23.418194,
            2.7978626
        };
        //-0.235-1.874
        // S2
        private static double[] SE2 = new double[] {
            12.915072,
            146.62989,
            -15.347134,
            3.145946,
            -0.41632578,
            0.031879638,
            -0.0012916375,
            2.1834751e-05,
            -1.4473795e-07,
            8.2112721e-09
        };
        //1.874-11.95
        // S3
        private static double[] SE3 = new double[] {
            -80.878011,
            162.15731,
            -8.5368695,
            0.4719687,
            -0.014416937,
            0.00020816189
        };
        // 11.95-17.536
        // S4
        private static double[] SE4 = new double[] {
            53338.751,
            -12358.923,
            1092.6576,
            -42.656937,
            0.62472054
        };

        // R1
        private static double[] RE1 = new double[] {
            0,
            188.9138,
            -93.83529,
            130.68619,
            -227.0358,
            351.45659,
            -389.539,
            282.39471,
            -126.07281,
            31.353611,
            -3.3187769
        };
        // -0.226-1.923
        // R2
        private static double[] RE2 = new double[] {
            13.345845,
            147.26446,
            -18.440248,
            4.0311297,
            -0.62494284,
            0.06468412,
            -0.0044587504,
            0.00019947101,
            -5.3134018e-06,
            6.4819762e-08
        };
        // 1.923-13.228
        // R3
        private static double[] RE3 = new double[] {
            -81.995994,
            155.3962,
            -8.3421977,
            0.42794335,
            -0.01191578,
            0.00014922901
        };
        // 11.361-19.739
        // R4
        private static double[] RE4 = new double[] {
            34061.778,
            -7023.7292,
            558.29038,
            -19.523946,
            0.25607402
        };
        // 13.228-21.103

        // B1
        private static double[] BE1 = new double[] {
            98.423321, 699.715, -847.65304, 1005.2644, -833.45952, 455.08542, -155.23037, 29.88675,
            -2.474286
        };
        //0.291-2.431
        // B2
        private static double[] BE2 = new double[] {
            213.15071, 285.10504, -52.742887, 9.9160804, -1.2965303, 0.1119587, -0.0060625199,
            0.00018661696, -2.4878585e-06
        };
        // 2.431-13.820

        // K1
        private static double[] KE1 = new double[] {
            0,
            25.173462,
            -1.1662878,
            -1.0833638,
            -0.8977354,
            -0.37342377,
            -0.086632643,
            -0.010450598,
            -0.00051920577
        };
        //-5.891-0
        // K2
        private static double[] KE2 = new double[] {
            0,
            25.08355,
            0.07860106,
            -0.2503131,
            0.0831527,
            -0.01228034,
            0.0009804036,
            -4.41303e-05,
            1.057734e-06,
            -1.052755e-08
        };
        //0-20.644
        // K3
        private static double[] KE3 = new double[] {
            -131.8058,
            48.30222,
            -1.646031,
            0.05464731,
            -0.0009650715,
            8.802193e-06,
            -3.11081e-08
        };
        //20.644-54.886

        // N1
        private static double[] NE1 = new double[] {
            0,
            38.436847,
            1.1010485,
            5.2229312,
            7.2060525,
            5.8488586,
            2.7754916,
            0.77075166,
            0.11582665,
            0.0073138868
        };
        //-3.99-0
        // N2
        private static double[] NE2 = new double[] {
            0,
            38.6896,
            -1.08267,
            0.0470205,
            -2.12169e-06,
            -0.000117272,
            5.3928e-06,
            -7.98156e-08
        };
        //0-20.613
        // N3
        private static double[] NE3 = new double[] {
            19.72485,
            33.00943,
            -0.3915159,
            0.009855391,
            -0.0001274371,
            7.767022e-07
        };
        //20.613-47.513

        // E1
        private static double[] EE1 = new double[] {
            0,
            16.977288,
            -0.4351497,
            -0.15859697,
            -0.092502871,
            -0.026084314,
            -0.0041360199,
            -0.0003403403,
            -1.156489e-05
        };
        //-8.825-0
        // E2
        private static double[] EE2 = new double[] {
            0,
            17.057035,
            -0.23301759,
            0.0065435585,
            -7.3562749e-05,
            -1.7896001e-06,
            8.4036165e-08,
            -1.3735879e-09,
            1.0629823e-11,
            -3.2447087e-14
        };
        //0-76.373

        // J1
        private static double[] JE1 = new double[] {
            0,
            19.528268,
            -1.2286185,
            -1.0752178,
            -0.59086933,
            -0.17256713,
            -0.028131513,
            -0.0023963370,
            -8.3823321e-05
        };
        //-8.095-0
        // J2
        private static double[] JE2 = new double[] {
            0,
            19.78425,
            -0.2001204,
            0.01036969,
            -0.0002549687,
            3.585153e-06,
            -5.344285e-08,
            5.09989e-10
        };
        //0-42.919
        // J3
        private static double[] JE3 = new double[] {
            -3113.5819,
            300.54368,
            -9.9477323,
            0.17027663,
            -0.0014303347,
            4.7388608e-06
        };
        //42.919-69.553

        // T1
        private static double[] TE1 = new double[] {
            0,
            25.949192,
            -0.21316967,
            0.79018692,
            0.42527777,
            0.13304473,
            0.020241446,
            0.0012668171
        };
        //-5.603-0
        // T2
        private static double[] TE2 = new double[] {
            0,
            25.928,
            -0.7602961,
            0.04637791,
            -0.002165394,
            6.048144e-05,
            -7.293422e-07
        };
        //0-20.872

        private static string SensorTypePyod = "|s|r|b|bs|k|n|e|j|t|";
        /// <summary>
        /// 误差标志
        /// </summary>
        public static double ErrValue
        {
            // -99999 is the failure marker the conversions here return; results are compared with
            // it by exact equality, and the cold-end parameters of the overloads take it to mean
            // that no value was supplied.
            get
            {
                return -99999;
            }
        }
        #region 由温度到毫伏数据的转换

        /// <summary>
        /// 由温度--毫伏数据的转换
        /// </summary>
        /// <param name="gType">传感器分度索引号</param>
        /// <param name="gTMP">温度数据/欧姆</param>
        /// <returns>毫伏数据/欧姆</returns>
        public static double Graduation_T_E(string gType, double gTMP)
        {
            double res_ELE = 0;
            // An empty array marks that no band was chosen; it survives to the end when the type
            // is unknown or gTMP lies outside every band, and then turns the result into ErrValue.
            double[] coefficient_ELE = new double[] { };
            // Matching ignores case and surrounding spaces, so " K " and "k" pick the same curves.
            string graduationType = gType.Trim().ToLower();

            // 传感器修正的数据
            int ptVintual = 0;
            double[] pt100 = null;
            double[] cu100 = null;

            // Resistance thermometer names carry a numeric suffix, for example "pt100" or "Cu50";
            // that number becomes entry 0 of the coefficient array and is what the formula returns
            // at 0 degrees.
            if (graduationType.StartsWith("pt")
                || graduationType.StartsWith("cu"))
            {
                try
                {
                    // The type is cut to its two-letter family so the switch sees "pt" or "cu",
                    // while the suffix is read from gType; a missing or non-numeric suffix such as
                    // "pt" alone makes int.Parse throw and the method returns ErrValue.
                    graduationType = graduationType.Substring(0, 2);
                    ptVintual = int.Parse(gType.Substring(2));
                    if (graduationType.StartsWith("pt"))
                    {
                        // Only entry 0 varies with the suffix and the result is a multiple of it,
                        // so pt10 and pt100 differ by a factor of 10 at any temperature.
                        pt100 = new double[] { ptVintual, 0.0039083, -5.775e-07, -4.183e-12 };
                    }
                    else
                    {
                        // Copper likewise scales linearly with the suffix: cu100 always reads
                        // twice cu50.
                        cu100 = new double[] { ptVintual, 0.00428, -9.31e-08, 1.23e-09 };
                    }
                }
                catch
                {
                    return PyrologyConversion.ErrValue;
                }
            }

            switch (graduationType)
            {
                case "s":
                    #region S型
                    // Band edges belong to the lower band: 1064.18 uses S1 and 1664.5 uses S2;
                    // below -50 or above 1768.1 nothing is chosen.
                    if (gTMP >= -50 && gTMP <= 1064.18)
                    {
                        coefficient_ELE = S1;
                    }
                    else if (gTMP > 1064.18 && gTMP <= 1664.5)
                    {
                        coefficient_ELE = S2;
                    }
                    else if (gTMP > 1664.5 && gTMP <= 1768.1)
                    {
                        coefficient_ELE = S3;
                    }
                    else
                    {
                    }
                    break;

                #endregion

                case "r":
                    #region R型

                    if (gTMP >= -50 && gTMP <= 1064.18)
                    {
                        coefficient_ELE = R1;
                    }
                    else if (gTMP > 1064.18 && gTMP <= 1664.5)
                    {
                        coefficient_ELE = R2;
                    }
                    else if (gTMP > 1664.5 && gTMP <= 1768.1)
                    {
                        coefficient_ELE = R3;
                    }
                    else
                    {
                    }
                    break;

                #endregion

                case "b":
                    #region B型

                    if (gTMP >= -50 && gTMP <= 630.615)
                    {
                        coefficient_ELE = B1;
                    }
                    else if (gTMP > 630.615 && gTMP <= 1820)
                    {
                        coefficient_ELE = B2;
                    }
                    else
                    {
                    }
                    break;

                #endregion

                // BS has one array for the whole -50 to 1820 range; its trailing zero entries add
                // nothing to the sum.
                case "bs":
                    #region BS型

                    if (gTMP >= -50 && gTMP <= 1820)
                    {
                        coefficient_ELE = BS1;
                    }
                    else
                    {
                    }
                    break;

                #endregion

                case "k":
                    #region K型

                    // 0 itself uses K1; the K2 formula applies only above 0.
                    if (gTMP >= -270 && gTMP <= 0)
                    {
                        coefficient_ELE = K1;
                    }
                    else if (gTMP > 0 && gTMP <= 1372)
                    {
                        coefficient_ELE = K2;
                    }
                    else
                    {
                    }
                    break;

                #endregion

                case "n":
                    #region N型

                    if (gTMP >= -270 && gTMP <= 0)
                    {
                        coefficient_ELE = N1;
                    }
                    else if (gTMP > 0 && gTMP <= 1300)
                    {
                        coefficient_ELE = N2;
                    }
                    else
                    {
                    }
                    break;

                #endregion

                case "e":
                    #region E型

                    if (gTMP >= -270 && gTMP <= 0)
                    {
                        coefficient_ELE = E1;
                    }
                    else if (gTMP > 0 && gTMP <= 1000)
                    {
                        coefficient_ELE = E2;
                    }
                    else
                    {
                    }
                    break;

                #endregion

                case "j":
                    #region J型

                    if (gTMP >= -270 && gTMP <= 760)
                    {
                        coefficient_ELE = J1;
                    }
                    else if (gTMP > 760 && gTMP <= 1200)
                    {
                        coefficient_ELE = J2;
                    }
                    else
                    {
                    }
                    break;

                #endregion

                case "t":
                    #region T型

                    if (gTMP >= -270 && gTMP <= 0)
                    {
                        coefficient_ELE = T1;
                    }
                    else if (gTMP > 0 && gTMP <= 400)
                    {
                        coefficient_ELE = T2;
                    }
                    else
                    {
                    }
                    break;

                #endregion

                // Whether pt100 holds an array was settled by the suffix parse; here only the -200
                // to 850 range test decides if it is used.
                case "pt":
                    #region PT型

                    if (gTMP >= -200 && gTMP <= 850)
                    {
                        coefficient_ELE = pt100;
                    }
                    else
                    {
                    }
                    break;

                #endregion

                case "cu":
                    #region CU型

                    // Copper is accepted only from -50 to 150.
                    if (gTMP >= -50 && gTMP <= 150)
                    {
                        coefficient_ELE = cu100;
                    }
                    else
                    {
                    }
                    break;

                #endregion
            }

            // These types use a plain power series, the sum of c[i]·t^i; when no band was chosen
            // the loop runs zero times because GetUpperBound of an empty array is -1.
            if (graduationType == "s"
                || graduationType == "r"
                || graduationType == "b"
                || graduationType == "bs"
                || graduationType == "n"
                || graduationType == "e"
                || graduationType == "j"
                || graduationType == "t")
            {
                for (int i = 0; i <= coefficient_ELE.GetUpperBound(0); i++)
                {
                    res_ELE = res_ELE + coefficient_ELE[i] * Math.Pow(gTMP, i);
                }
            }

            // K is handled apart because K2 holds three extra trailing entries that are not powers
            // of t.
            if (graduationType == "k")
            {
                if (gTMP >= -270 && gTMP <= 0)
                {
                    for (int i = 0; i <= coefficient_ELE.GetUpperBound(0); i++)
                    {
                        res_ELE = res_ELE + coefficient_ELE[i] * Math.Pow(gTMP, i);
                    }
                }
                else if (gTMP > 0 && gTMP <= 1372)
                {
                    // Upper bound 12 minus 3 limits the series to entries 0 through 9 of K2.
                    for (int i = 0; i <= coefficient_ELE.GetUpperBound(0) - 3; i++)
                    {
                        res_ELE = res_ELE + coefficient_ELE[i] * Math.Pow(gTMP, i);
                    }
                    // Adds K2[10] times K2[12] raised to K2[11]·(t − 126.9686)²; at t = 126.9686
                    // the exponent is 0 and the term adds exactly K2[10], 0.1185976, and since
                    // K2[11] is negative the term shrinks as t moves away from that point.
                    res_ELE = res_ELE + coefficient_ELE[10] * Math.Pow(coefficient_ELE[12], (coefficient_ELE[11] * Math.Pow(gTMP - 126.9686, 2)));
                }
                else
                {
                }
            }

            // Both branches repeat the switch's range test, so entries 0 to 3 are only read when
            // the pt array was actually chosen; out of range, res_ELE stays 0 until the final
            // check.
            if (graduationType.StartsWith("pt"))
            {
                if (gTMP >= -200 && gTMP <= 0)
                {
                    // Below and at 0 the cubic term c3·(t − 100)·t³ is included. Example for pt100
                    // at -100: 100 × (1 − 0.39083 − 0.005775 − 0.0008366) = 60.25584 ohms.
                    res_ELE = coefficient_ELE[0] * (1 + coefficient_ELE[1] * gTMP + coefficient_ELE[2] * Math.Pow(gTMP, 2) + coefficient_ELE[3] * (gTMP - 100) * Math.Pow(gTMP, 3));
                }
                else if (gTMP > 0 && gTMP <= 850)
                {
                    // Above 0 the formula stops at t². Example for pt100 at 100: 100 × (1 +
                    // 0.39083 − 0.005775) = 138.5055 ohms.
                    res_ELE = coefficient_ELE[0] * (1 + coefficient_ELE[1] * gTMP + coefficient_ELE[2] * Math.Pow(gTMP, 2));
                }
                else
                {
                }
            }

            if (graduationType.StartsWith("cu"))
            {
                if (gTMP >= -50 && gTMP <= 150)
                {
                    // Example for cu50 at 100: both (t − 100) terms vanish, leaving 50 × (1 +
                    // 0.428) = 71.4 ohms.
                    res_ELE = coefficient_ELE[0] * (1 + coefficient_ELE[1] * gTMP + coefficient_ELE[2] * gTMP * (gTMP - 100) + coefficient_ELE[3] * Math.Pow(gTMP, 2) * (gTMP - 100));
                }
            }

            // This check overrides any partial sum, so a missing band always ends as ErrValue
            // rather than 0.
            if (coefficient_ELE.GetUpperBound(0) < 0)
            {
                res_ELE = PyrologyConversion.ErrValue;
            }
            return res_ELE;
        }

        /// <summary>
        /// 由温度--毫伏数据的转换
        /// </summary>
        /// <param name="gType">传感器分度索引号</param>
        /// <param name="gTMP">温度数据/欧姆</param>
        /// <param name="gTmpZero">冷端温度/欧姆</param>
        /// <param name="gEleZero">冷端电势/毫伏</param>
        /// <returns>毫伏数据/毫伏</returns>
        public static double Graduation_T_E(string gType, double gTMP, double gTmpZero, double gEleZero)
        {
            double res_ELE = 0;
            string graduationType = gType.Trim().ToLower();
            // The hot-end value is computed first; if it already failed, the cold-end steps are
            // skipped and ErrValue is returned.
            res_ELE = PyrologyConversion.Graduation_T_E(gType, gTMP);
            if (res_ELE != PyrologyConversion.ErrValue)
            {
                double ele_Zero = 0;
                // Cold-end correction applies only to the thermocouple names in SensorTypePyod;
                // for pt and cu, ele_Zero stays 0 and the result equals the one-argument overload.
                if (SensorTypePyod.IndexOf("|" + graduationType + "|") != -1)
                {
                    // gTmpZero wins when both are given; pass ErrValue to fall back to gEleZero,
                    // and if both are ErrValue nothing is added.
                    if (gTmpZero != ErrValue)
                    {
                        ele_Zero = PyrologyConversion.Graduation_T_E(gType, gTmpZero);
                    }
                    else if (gEleZero != ErrValue)
                    {
                        // A supplied cold-end emf is used as given, in the same units as the
                        // result.
                        ele_Zero = gEleZero;
                    }
                }
                // A cold-end temperature outside the type's bands makes the inner call return
                // ErrValue, which turns the whole result into ErrValue.
                if (ele_Zero != ErrValue)
                {
                    res_ELE = res_ELE + ele_Zero;
                }
                else
                {
                    res_ELE = PyrologyConversion.ErrValue;
                }
            }
            return res_ELE;
        }

        #endregion 由温度到毫伏数据的转换

        #region 由毫伏到温度数据的转换

        /// <summary>
        /// 由毫伏--温度数据的转换
        /// </summary>
        /// <param name="gType">传感器分度索引号</param>
        /// <param name="gEle">毫伏数据/毫伏</param>
        /// <param name="gLimit">允许结果的误差范围</param>
        /// <returns>温度数据/欧姆</returns>
        public static double Graduation_E_T(string gType, double gEle, double gLimit)
        {
            double res_TMP = 0;
            string graduationType = gType.Trim().ToLower();
            // Membership is tested with the surrounding pipes so that "b" does not match inside
            // "|bs|" and only exact thermocouple names take this path.
            if (SensorTypePyod.IndexOf("|" + graduationType + "|") != -1)
            {
                // gLimit is passed through unchanged as the residual tolerance of the search.
                res_TMP = PyrologyConversion.Pyod_E_T(graduationType, gEle, gLimit);
            }
            else if (graduationType.StartsWith("pt")
                || graduationType.StartsWith("cu"))
            {
                // Any name starting with pt or cu goes to E_T, which parses the resistance suffix
                // itself.
                res_TMP = PyrologyConversion.E_T(graduationType, gEle, gLimit);
            }
            else
            {
                res_TMP = PyrologyConversion.ErrValue;
            }
            return res_TMP;
        }

        /// <summary>
        /// 由毫伏--温度数据的转换
        /// </summary>
        /// <param name="gType">传感器分度索引号</param>
        /// <param name="gEle">毫伏数据/毫伏</param>
        /// <param name="gLimit">允许结果的误差范围</param>
        /// <param name="gTmpZero">冷端温度/欧姆</param>
        /// <param name="gEleZero">冷端电势/毫伏</param>
        /// <param name="gDealType">是否进行误差处理</param>
        /// <returns>温度数据/欧姆</returns>
        public static double Graduation_E_T(string gType, double gEle, double gLimit, double gTmpZero, double gEleZero, int gDealType)
        {
            // Starting from ErrValue means a gDealType other than 0 or 1 returns ErrValue without
            // converting.
            double res_TMP = PyrologyConversion.ErrValue;
            double ele_Zero = 0;
            string graduationType = gType.Trim().ToLower();
            // The cold-end emf is found as in the forward overload: gTmpZero first, then gEleZero,
            // else 0; pt and cu always use 0.
            if (SensorTypePyod.IndexOf("|" + graduationType + "|") != -1)
            {
                if (gTmpZero != ErrValue)
                {
                    ele_Zero = PyrologyConversion.Graduation_T_E(gType, gTmpZero);
                }
                else if (gEleZero != ErrValue)
                {
                    ele_Zero = gEleZero;
                }
            }
            // An out-of-range gTmpZero gives ErrValue here and the method returns ErrValue.
            if (ele_Zero != ErrValue)
            {
                // Mode 0 adds the cold-end emf to the reading before inverting, mode 1 subtracts
                // it; with gEle 4.0 and ele_Zero 1.0, type K is inverted at 5.0 or 3.0
                // respectively.
                if (gDealType == 0)
                {
                    res_TMP = PyrologyConversion.Graduation_E_T(gType, gEle + ele_Zero, gLimit);
                }
                else if (gDealType == 1)
                {
                    res_TMP = PyrologyConversion.Graduation_E_T(gType, gEle - ele_Zero, gLimit);
                }
            }
            return res_TMP;
        }

        #endregion 由毫伏到温度数据的转换

        #region 传感器接点热电动势温度系数换算

        /// <summary>
        /// 传感器接点热电动势温度系数换算
        /// </summary>
        /// <param name="gType">传感器类型</param>
        /// <param name="gTMP">接点温度</param>
        /// <returns>接点热电动势温度系数</returns>
        public static double PyrologyDC(string gType, double gTMP)
        {
            // Starts as ErrValue, which is kept when either neighbouring point fails.
            double res_ELE = ErrValue;
            gType = gType.Trim().ToLower();
            double k1 = 0;
            double k2 = 0;
            // The slope is a central difference over ±1 degree, (E(t+1) − E(t−1)) / 2. For pt100
            // at 100: (138.88472 − 138.12616) / 2 ≈ 0.37928 ohms per degree.
            k1 = PyrologyConversion.Graduation_T_E(gType, gTMP - 1);
            k2 = PyrologyConversion.Graduation_T_E(gType, gTMP + 1);
            // Both neighbours must lie inside the type's bands, so at an edge such as 1372 for
            // type K the point 1373 fails and ErrValue is returned.
            if (k1 != PyrologyConversion.ErrValue && k2 != PyrologyConversion.ErrValue)
            {
                res_ELE = (k2 - k1) / 2;
            }
            double temp = 1;
            res_ELE = res_ELE * temp;
            return res_ELE;
        }

        #endregion 传感器接点热电动势温度系数换算

        #region 由热电动势E--温度(A)的分度转换

        /// <summary>
        /// Finds the temperature whose forward value equals gEle by bisection over a fixed bracket
        /// per thermocouple type, stopping when the forward residual is within gLimit.
        /// </summary>
        private static double Pyod_E_T(string gType, double gEle, double gLimit)
        {
            double res_TMP = 0;
            int i_All = 0;
            double tmp1 = 0;
            double tmp2 = 0;
            double ele1 = 0;
            double ele2 = 0;
            double eleMid = 0;
            double t = 0;
            double ttmp1 = 0;
            string graduationType = gType.Trim().ToLower();
            // Repeats the caller's membership test so that any other name fails with ErrValue.
            if (SensorTypePyod.IndexOf("|" + graduationType + "|") == -1)
            {
                res_TMP = PyrologyConversion.ErrValue;
            }
            else
            {
                // Each bracket is the temperature span searched for that type; its ends must lie
                // inside Graduation_T_E's bands or ele1 and ele2 come back as ErrValue.
                if (graduationType == "s")
                {
                    tmp1 = -50;
                    tmp2 = 1768.1;
                }
                else if (graduationType == "r")
                {
                    tmp1 = -50;
                    tmp2 = 1768.1;
                }
                else if (graduationType == "b")
                {
                    tmp1 = 23;
                    tmp2 = 1820;
                }
                else if (graduationType == "bs")
                {
                    tmp1 = 43;
                    tmp2 = 1820;
                }
                else if (graduationType == "k")
                {
                    tmp1 = -270;
                    tmp2 = 1372;
                }
                else if (graduationType == "n")
                {
                    tmp1 = -270;
                    tmp2 = 1300;
                }
                else if (graduationType == "e")
                {
                    tmp1 = -270;
                    tmp2 = 1000;
                }
                else if (graduationType == "j")
                {
                    tmp1 = -210;
                    tmp2 = 1200;
                }
                else if (graduationType == "t")
                {
                    tmp1 = -270;
                    tmp2 = 400;
                }
                // The bracket ends are converted with the same forward curves, so the accepted emf
                // range follows directly from the brackets above.
                ele1 = PyrologyConversion.Graduation_T_E(graduationType, tmp1);
                ele2 = PyrologyConversion.Graduation_T_E(graduationType, tmp2);
                // The search treats the curve as rising over the bracket: readings below the emf
                // at the low end or above the one at the high end are rejected, and exact end
                // values return the end temperature without searching.
                if (gEle < ele1 || gEle > ele2)
                {
                    res_TMP = PyrologyConversion.ErrValue;
                }
                else if (gEle == ele1)
                {
                    res_TMP = tmp1;
                }
                else if (gEle == ele2)
                {
                    res_TMP = tmp2;
                }
                else
                {
                    // The midpoint is tested once before the loop, so a reading already within
                    // gLimit there returns the midpoint with no iteration.
                    t = (tmp1 + tmp2) / 2;
                    ttmp1 = PyrologyConversion.Graduation_T_E(graduationType, t) - gEle;
                    // At most 101 passes run; gLimit is an absolute tolerance in the units of
                    // gEle, and with gLimit at or below 0 only an exact hit ends the loop early.
                    while (i_All <= 100 && Math.Abs(ttmp1) > gLimit && ttmp1 != 0)
                    {
                        t = (tmp1 + tmp2) / 2;
                        // The first pass re-evaluates the midpoint tested before the loop and then
                        // halves the bracket; later passes test the new midpoint.
                        ttmp1 = PyrologyConversion.Graduation_T_E(graduationType, t) - gEle;
                        eleMid = PyrologyConversion.Graduation_T_E(graduationType, tmp1) - gEle;
                        ele2 = PyrologyConversion.Graduation_T_E(graduationType, tmp2) - gEle;
                        // eleMid is the residual at the low end; opposite signs at the low end and
                        // the midpoint mean the root lies in the lower half, so the upper end
                        // moves to t, otherwise the lower end does.
                        if (ttmp1 * eleMid < 0)
                        {
                            tmp2 = t;
                        }
                        else
                        {
                            tmp1 = t;
                        }
                        i_All++;
                    }
                    // Running into the pass limit gives ErrValue. Each pass halves the bracket, so
                    // type K's 1642-degree span is about 0.00078 degrees wide after 21 passes.
                    if (i_All > 100)
                    {
                        res_TMP = PyrologyConversion.ErrValue;
                    }
                    else
                    {
                        // The result is the last midpoint tested, whose residual met gLimit or was
                        // exactly 0.
                        res_TMP = t;
                    }
                }
            }
            return res_TMP;
        }

        /// <summary>
        /// Inverts the pt and cu resistance formulas by the same bisection as Pyod_E_T, after a
        /// normalised range check picks a temperature bracket.
        /// </summary>
        private static double E_T(string gType, double gEle, double gLimit)
        {
            double res_TMP = 0;
            double dtemp_Ele = gEle;
            int i_All = 0;
            double tmp1 = 0;
            double tmp2 = 0;
            double tmp3 = 0;
            double ele2 = 0;
            double ele3 = 0;
            double t = 0;
            string graduationType = gType.Trim().ToLower();
            int ptVintual = 0;
            if (graduationType.StartsWith("pt")
                || graduationType.StartsWith("cu"))
            {
                try
                {
                    // Reads the suffix from gType, so "Pt100" and "pt100" both yield 100.
                    ptVintual = int.Parse(gType.Substring(2));
                    // The suffix must parse to a positive number; "pt0" or "cu-50" return
                    // ErrValue, which also keeps the divisions below off zero.
                    if (ptVintual <= 0)
                        return PyrologyConversion.ErrValue;
                }
                catch
                {
                    return PyrologyConversion.ErrValue;
                }
            }
            if (graduationType.StartsWith("pt"))
            {
                // Normalises to a Pt10 basis for the range check. For example, a Pt100 reading of
                // 138.5 Ω becomes 13.85, which falls in the 0..850 °C bracket.
                dtemp_Ele = dtemp_Ele / (ptVintual / 10.0);
                // On the pt10 basis 10 is the forward value at 0, so readings up to 10 search -200
                // to 0 and higher ones search 0 to 850; 39.048 lies close to the pt10 value at
                // 850, 39.0481.
                if (dtemp_Ele >= 1.852 && dtemp_Ele <= 10)
                {
                    tmp1 = -200;
                    tmp2 = 0;
                }
                else if (dtemp_Ele > 10 && dtemp_Ele <= 39.048)
                {
                    tmp1 = 0;
                    tmp2 = 850;
                }
                else
                {
                    res_TMP = PyrologyConversion.ErrValue;
                }
            }
            else if (graduationType.StartsWith("cu"))
            {
                // Copper readings are scaled to a cu50 basis: a cu100 reading of 142.8 becomes
                // 71.4, the cu50 value at 100 degrees.
                dtemp_Ele = dtemp_Ele / (ptVintual / 50.0);
                if (dtemp_Ele >= 39.242 && dtemp_Ele <= 150)
                {
                    tmp1 = -50;
                    tmp2 = 150;
                }
                else
                {
                    res_TMP = PyrologyConversion.ErrValue;
                }
            }
            else
            {
            }

            // These constants are the forward results at the lower ends: cu50 at -50 gives 50 ×
            // 0.7848405 = 39.242025 and pt10 at -200 gives 10 × 0.1852008 = 1.852008, so a reading
            // at exactly the lowest end returns that temperature without bisecting.
            if (graduationType.StartsWith("cu") && Math.Abs(dtemp_Ele - 39.242025000000005) < 0.00000000000001)
                return -50;
            else if (graduationType.StartsWith("pt") && Math.Abs(dtemp_Ele - 1.8520079999999997) < 0.00000000000001)
                return -200;

            // res_TMP is still 0 unless a range check failed, so the search runs only when a
            // bracket was chosen.
            if (res_TMP != PyrologyConversion.ErrValue)
            {
                t = (tmp1 + tmp2) / 2;
                // Residuals are taken against the raw gEle, not the normalised value, because
                // Graduation_T_E receives the full name and scales by the same suffix.
                tmp3 = PyrologyConversion.Graduation_T_E(graduationType, t) - gEle;
                // Same 101-pass cap and gLimit rule as Pyod_E_T.
                while (i_All <= 100 && Math.Abs(tmp3) > gLimit && tmp3 != 0)
                {
                    t = (tmp1 + tmp2) / 2;
                    tmp3 = PyrologyConversion.Graduation_T_E(graduationType, t) - gEle;
                    ele2 = PyrologyConversion.Graduation_T_E(graduationType, tmp1) - gEle;
                    ele3 = PyrologyConversion.Graduation_T_E(graduationType, tmp2) - gEle;
                    // Same sign test as Pyod_E_T: a sign change between the low end and the
                    // midpoint moves the upper end to t.
                    if (tmp3 * ele2 < 0)
                    {
                        tmp2 = t;
                    }
                    else
                    {
                        tmp1 = t;
                    }
                    i_All++;
                }
                // Hitting the pass limit returns ErrValue; otherwise the last midpoint is the
                // result.
                if (i_All > 100)
                {
                    res_TMP = PyrologyConversion.ErrValue;
                }
                else
                {
                    res_TMP = t;
                }
            }
            return res_TMP;
        }

        #endregion 由热电动势E--温度(A)的分度转换

        #region 由热电动势E转温度的函数

        /// <summary>
        /// 由热电动势E转温度的函数
        /// </summary>
        /// <param name="gStype">传感器类型</param>
        /// <param name="gEle">热电动势E</param>
        /// <returns>温度的近似值(S R B K N E J T)</returns>
        public static double Graduation_E_T_Pyod(string gStype, double gEle)
        {
            double res_ELE = 0;
            // Evaluates a separate inverse polynomial in gEle directly, giving an approximate
            // temperature without iteration; the empty array again marks an unsupported type.
            double[] coefficient_ELE = new double[] { };
            string graduationType = gStype.Trim().ToLower();
            switch (graduationType)
            {
                case "s":
                    #region S型
                    // Band edges belong to the lower band, and every emf not caught by an earlier
                    // test, including values below the first band, falls to the last array: an S
                    // reading under -0.235 uses SE4.
                    if (gEle >= -0.235 && gEle <= 1.874)
                    {
                        coefficient_ELE = SE1;
                    }
                    else if (gEle > 1.874 && gEle <= 11.95)
                    {
                        coefficient_ELE = SE2;
                    }
                    else if (gEle > 11.95 && gEle <= 17.536)
                    {
                        coefficient_ELE = SE3;
                    }
                    else
                    {
                        coefficient_ELE = SE4;
                    }
                    break;

                #endregion

                case "r":
                    #region R型

                    if (gEle >= -0.226 && gEle <= 1.923)
                    {
                        coefficient_ELE = RE1;
                    }
                    else if (gEle > 1.923 && gEle <= 13.228)
                    {
                        coefficient_ELE = RE2;
                    }
                    else if (gEle > 11.361 && gEle <= 19.739)
                    {
                        coefficient_ELE = RE3;
                    }
                    else
                    {
                        coefficient_ELE = RE4;
                    }
                    break;

                #endregion

                case "b":
                    #region B型

                    // Any B reading outside 0.291 to 2.431 uses BE2.
                    if (gEle >= 0.291 && gEle <= 2.431)
                    {
                        coefficient_ELE = BE1;
                    }
                    else
                    {
                        coefficient_ELE = BE2;
                    }
                    break;

                #endregion

                case "k":
                    #region K型

                    if (gEle >= -5.891 && gEle <= 0)
                    {
                        coefficient_ELE = KE1;
                    }
                    else if (gEle > 0 && gEle <= 20.644)
                    {
                        coefficient_ELE = KE2;
                    }
                    else
                    {
                        coefficient_ELE = KE3;
                    }
                    break;

                #endregion

                case "n":
                    #region N型

                    if (gEle >= -3.99 && gEle <= 0)
                    {
                        coefficient_ELE = NE1;
                    }
                    else if (gEle > 0 && gEle <= 20.613)
                    {
                        coefficient_ELE = NE2;
                    }
                    else
                    {
                        coefficient_ELE = NE3;
                    }
                    break;

                #endregion

                case "e":
                    #region E型

                    if (gEle >= -8.825 && gEle <= 0)
                    {
                        coefficient_ELE = EE1;
                    }
                    else
                    {
                        coefficient_ELE = EE2;
                    }
                    break;

                #endregion

                case "j":
                    #region J型

                    if (gEle >= -8.095 && gEle <= 0)
                    {
                        coefficient_ELE = JE1;
                    }
                    else if (gEle > 0 && gEle <= 42.919)
                    {
                        coefficient_ELE = JE2;
                    }
                    else
                    {
                        coefficient_ELE = JE3;
                    }
                    break;

                #endregion

                case "t":
                    #region T型

                    if (gEle >= -5.603 && gEle <= 0)
                    {
                        coefficient_ELE = TE1;
                    }
                    else
                    {
                        coefficient_ELE = TE2;
                    }
                    break;

                    #endregion
            }

            // bs has no case above and is absent from this list, so it and unknown names keep the
            // empty array and end as ErrValue.
            if (graduationType == "s"
                || graduationType == "r"
                || graduationType == "b"
                || graduationType == "n"
                || graduationType == "e"
                || graduationType == "j"
                || graduationType == "t"
                || graduationType == "k")
            {
                // Horner evaluation from the highest entry down, equal to the sum of c[i]·gEle^i.
                // For type K at 1 mV every power is 1, so KE2's entries simply sum to about 24.98.
                res_ELE = coefficient_ELE[coefficient_ELE.GetUpperBound(0)];
                for (int i = coefficient_ELE.GetUpperBound(0); i >= 1; i--)
                {
                    res_ELE = gEle * res_ELE + coefficient_ELE[i - 1];
                }
            }

            // Every listed type's case ends in an else that assigns an array, so the Horner block
            // never reads an empty one; only unsupported names reach ErrValue here.
            if (coefficient_ELE.GetUpperBound(0) < 0)
            {
                res_ELE = PyrologyConversion.ErrValue;
            }

            return res_ELE;
        }

        #endregion 由热电动势E转温度的函数
    }
}
