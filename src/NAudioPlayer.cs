/*
 * Decodes MP3 bytes into a Unity AudioClip. NAudio reads the MP3 and converts it to PCM,
 * AudioMemStream writes that PCM into an in-memory WAV file, and the WAV helper parses it into
 * samples for the clip. Two-channel audio is loaded from StereoChannel; any other channel count
 * becomes a one-channel clip from LeftChannel. Every clip gets the same fixed name.
 */
using System;
using System.IO;
using NAudio.Wave;
using UnityEngine;

public static class NAudioPlayer
{
    public static AudioClip FromMp3Data(byte[] data)
    {
        // Load the data into a stream
        var mp3Stream = new MemoryStream(data);

        // Convert the data in the stream to WAV format
        WAV wav = new WAV(AudioMemStream(WaveFormatConversionStream.CreatePcmStream(new Mp3FileReader(mp3Stream))).ToArray());

        // Create the AudioClip
        AudioClip audioClip;

        if (wav.ChannelCount == 2)
        {
            audioClip = AudioClip.Create("Audio File Name",
                wav.SampleCount,
                2,
                wav.Frequency,
                false);

            audioClip.SetData(wav.StereoChannel, 0);
        }
        else
        {
            audioClip = AudioClip.Create("Audio File Name",
                wav.SampleCount,
                1,
                wav.Frequency,
                false);

            audioClip.SetData(wav.LeftChannel, 0);
        }

        // Return the clip
        return audioClip;
    }

    static MemoryStream AudioMemStream(WaveStream waveStream)
    {
        MemoryStream outputStream = new MemoryStream();
        // Disposing the writer at the end of the block finalizes the WAV header, and ToArray on a
        // MemoryStream still works after the stream is closed.
        using (WaveFileWriter waveFileWriter = new WaveFileWriter(outputStream, waveStream.WaveFormat))
        {
            // The whole decoded stream goes into one buffer. Convert.ToInt32 throws
            // OverflowException if the length exceeds int.MaxValue bytes.
            byte[] bytes = new byte[waveStream.Length];
            // Rewinds so the read starts at the first PCM byte.
            waveStream.Position = 0;
            waveStream.Read(bytes, 0, Convert.ToInt32(waveStream.Length));
            waveFileWriter.Write(bytes, 0, bytes.Length);
            waveFileWriter.Flush();
        }

        return outputStream;
    }
}
