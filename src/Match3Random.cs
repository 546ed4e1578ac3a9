/*
 * Seedable pseudo-random generator implementing IRandom with a subtractive scheme over a 56-entry
 * state table. SetSeed fills and mixes the table. Sample moves two cursors that stay 31 positions
 * apart and stores their difference, and every public method derives its value from Sample. The
 * same seed always gives the same sequence, and the parameterless constructor seeds from
 * Environment.TickCount.
 */
using System;
using DalleMex.FightCore;

[Serializable]
public class Match3Random : IRandom
{
    private const int MBIG = int.MaxValue;
    private const int MSEED = 161803398;
    private const int MZ = 0;

    private int inext;
    private int inextp;
    private int[] SeedArray;

    public Match3Random() : this(Environment.TickCount)
    {
    }

    public Match3Random(int Seed)
    {
        this.SetSeed(Seed);
    }

    public void SetSeed(int Seed)
    {
        this.SeedArray = new int[56];
        // Math.Abs throws OverflowException for int.MinValue, so that seed is rejected. A seed and
        // its negation give the same table.
        int num1 = MSEED - Math.Abs(Seed);
        this.SeedArray[55] = num1;
        int num2 = 1;
        for (int index1 = 1; index1 < 55; ++index1)
        {
            // Because 21 and 55 share no factor, 21 * index1 % 55 visits each index from 1 to 54
            // exactly once, scattering the initial values.
            int index2 = 21 * index1 % 55;
            this.SeedArray[index2] = num2;
            num2 = num1 - num2;
            if (num2 < 0)
                num2 += MBIG;
            num1 = this.SeedArray[index2];
        }

        // Four mixing passes run over indices 1 to 55. Index 0 is never read or written after
        // this.
        for (int index1 = 1; index1 < 5; ++index1)
        {
            for (int index2 = 1; index2 < 56; ++index2)
            {
                this.SeedArray[index2] -= this.SeedArray[1 + (index2 + 30) % 55];
                if (this.SeedArray[index2] < 0)
                    this.SeedArray[index2] += MBIG;
            }
        }

        this.inext = 0;
        this.inextp = 31;
    }

    protected virtual double Sample()
    {
        if (++this.inext >= 56)
            this.inext = 1;
        if (++this.inextp >= 56)
            this.inextp = 1;
        // A negative difference wraps by adding MBIG, so every stored value stays non-negative.
        int num = this.SeedArray[this.inext] - this.SeedArray[this.inextp];
        if (num < 0)
            num += MBIG;
        this.SeedArray[this.inext] = num;
        return (double) num * 4.6566128752458E-10;
    }

    public virtual int Next()
    {
        return (int) (this.Sample() * (double) int.MaxValue);
    }

    public virtual int Next(int maxValue)
    {
        if (maxValue < 0)
            throw new ArgumentOutOfRangeException("Max value is less than min value.");
        // A maxValue of 0 always returns 0.
        return (int) (this.Sample() * (double) maxValue);
    }

    public virtual int Next(int minValue, int maxValue)
    {
        if (minValue > maxValue)
            throw new ArgumentOutOfRangeException("Min value is greater than max value.");
        // The subtraction wraps in unchecked int arithmetic, and the uint cast recovers the true
        // span. For example, int.MinValue to int.MaxValue gives 4294967295. A span of 0 or 1
        // returns minValue without consuming a sample.
        uint num = (uint) (maxValue - minValue);
        if (num <= 1U)
            return minValue;
        return (int) (uint) (this.Sample() * (double) num) + minValue;
    }

    public virtual void NextBytes(byte[] buffer)
    {
        if (buffer == null)
            throw new ArgumentNullException(nameof(buffer));
        for (int index = 0; index < buffer.Length; ++index)
            buffer[index] = (byte) (this.Sample() * 256.0);
    }

    public virtual double NextDouble()
    {
        return this.Sample();
    }

    public int Seed
    {
        get { return 0; }
        set { SetSeed(value); }
    }

    public bool Bool()
    {
        // Next(2) returns 0 or 1, and only 1 maps to true.
        return this.Next(2) == 1;
    }

    public int Int(int min, int max)
    {
        return this.Next(min, max);
    }

    public float Float(float min, float max)
    {
        // Scales one sample linearly into the span from min to max.
        return (float) (min + this.Sample() * (max - min));
    }

    public double Double(double min, double max)
    {
        return min + this.Sample() * (max - min);
    }
}
