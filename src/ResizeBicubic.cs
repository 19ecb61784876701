/*
 * Builds a 65×65 height grid by bicubically resampling the red channel of a texture onto a 72×72
 * grid and dropping a four-sample border. Each positive height is then raised by noise, which a
 * city mask scales down.
 */
using UnityEngine;

public class ResizeBicubic
{
    public static float[,] Resize(Texture2D sourceData, float[] noiseData, Texture2D Cities, float pxstartx, float pxstarty)
    {
        // 72 destination samples minus 4 on each side leaves 65, so indices 4..68 map to
        // Heights[j-4, i-4].
        float[,] Heights = new float[65,65];
        Color[] dataSrc = sourceData.GetPixels();

        int destWidth = 72;
        int destHeight = 72;
        int sourceWidth = sourceData.width;
        int sourceHeight = sourceData.height;

        // For example, a 144-pixel-wide source gives ratioX 2, so destination column i samples
        // source x = 2i − 0.5.
        double ratioX = sourceWidth / (double)destWidth;
        double ratioY = sourceHeight / (double)destHeight;
        double val;
        int x_source, y_source;
        double t, u, vx, vy;
        int yMax = sourceHeight - 1;
        int xMax = sourceWidth - 1;
        Color clr;
        for (int j = 0; j < destHeight; j += 1)
        {
            // The cast truncates toward zero, so j = 0 gives val −0.5, y_source 0 and u −0.5.
            val = ((double)j) * ratioY - 0.5;
            y_source = (int)val;
            u = val - y_source;

            for (int i = 0; i < destWidth; i += 1)
            {
                val = ((double)i) * ratioX - 0.5;
                x_source = (int)val;
                t = val - x_source;
                double scaledValue = 0;
                // vertical
                for (int n = -1; n < 3; ++n)
                {
                    
                    vx = ResizeBicubic.BiCubicKernel(u - n);
                    var y = y_source + n;

                    if (y < 0)
                    {
                        y = 0;
                    }

                    if (y > yMax)
                    {
                        y = yMax;
                    }
                    // horizontal
                    for (int m = -1; m < 3; ++m)
                    {
                        // The kernel gives the same weight for x and −x, so u−n and m−t weigh
                        // alike. At offsets 0 and ±1 the weights are 4/6 and 1/6.
                        vy = vx * ResizeBicubic.BiCubicKernel(m - t);
                        var x = x_source + m;

                        if (x < 0)
                        {
                            x = 0;
                        }

                        if (x > xMax)
                        {
                            x = xMax;
                        }

                        // Row-major lookup; only the red channel feeds the height.
                        clr = dataSrc[x + (y * sourceWidth)];

                        scaledValue += vy * (double)clr.r;
                    }
                    
                }
                if (i > 3 && i < 69 && j > 3 && j < 69)
                {
                    // Zero and negative heights receive no noise.
                    if (scaledValue > 0)
                    {
                        // The division by 512 turns these pixel offsets into UV coordinates. A red
                        // value ch of 1 cancels the noise entirely. For example, height 0.5, noise
                        // 0.2 and ch 0.25 give 0.5 + 0.2·0.5·0.75 = 0.575.
                        float ch = Cities.GetPixelBilinear((pxstartx + i * (float)ratioX) / 512, (pxstarty + j * (float)ratioY) / 512).r;

                        // noiseData is read row-major at width 65, so it needs at least 4225
                        // entries.
                        scaledValue += noiseData[i - 4 + (j - 4) * 65] * scaledValue * (1 - ch);
                        

                    }
                    Heights[j - 4, i - 4] = (float)scaledValue;
                }

            }

        }

        return Heights;
    }

    /// <summary>
    /// This is a cubic B-spline built from truncated cubes. It returns 0 once |x| reaches 2,
    /// because for x below −2 every term is zero.
    /// </summary>
    public static double BiCubicKernel(double x)
    {

        if (x > 2.0)
        {
            return 0;
        }

        double Am, Bm, Cm, Dm;
        double x1, x2, x3, x4;

        x1 = x - 1;
        x2 = x;
        x3 = x + 1;
        x4 = x + 2;

        Am = (x4 <= 0) ? 0 : (x4 * x4 * x4);
        Bm = (x3 <= 0) ? 0 : (x3 * x3 * x3);
        Cm = (x2 <= 0) ? 0 : (x2 * x2 * x2);
        Dm = (x1 <= 0) ? 0 : (x1 * x1 * x1);

        return (0.16666666666666666) * (Am - (4 * Bm) + (6 * Cm) - (4 * Dm));
    }
}
