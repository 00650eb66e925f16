/*
 * Loads a tab-separated scan file of eight integer columns and keeps the parsed values in static
 * fields shared by the whole class. ParseScanData reads the file and passes its text to
 * ProcessWaveform, which can also be called directly with text from elsewhere. ProcessWaveform
 * fills eight local per-column arrays only to print their averages, and it fills the static
 * leftData and rightData arrays that the getters return. SetMaxData fills maxData separately from
 * a string array. The getters return the static arrays themselves, so a caller holding one sees
 * any later parse write into it.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace DetectionApp
{
   class ParseData
   {
      /// <summary>
      /// Holds the odd columns (1, 3, 5, 7) of up to 200 rows, one 200-slot block per column in
      /// that order; written only when the text splits into at least 201 pieces.
      /// </summary>
      private static int[] rightData = new int[800];
      /// <summary>
      /// Same layout as rightData, for the even columns 0, 2, 4 and 6.
      /// </summary>
      private static int[] leftData = new int[800];
      /// <summary>
      /// Filled by SetMaxData and returned by GetMaxData; its 8 slots bound how many strings
      /// SetMaxData can store.
      /// </summary>
      private static int[] maxData = new int[8];
      private static int[] maxData2 = new int[8];
      /// <summary>
      /// Raw text of the last ProcessWaveform call, returned unchanged by GetData.
      /// </summary>
      private static string waveFormData;

      public static void ParseScanData()
      {
         string exeDir = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
         // The Resources folder is looked up under the grandparent of the executable's folder, so
         // an exe in Project\bin\Debug reads Project\Resources\200pts.txt.
         DirectoryInfo projectDir = Directory.GetParent(exeDir).Parent;
         string ResourcesDir = Path.Combine(projectDir.FullName, "Resources");

         string scanText = null;
         using (StreamReader scanReader = File.OpenText(ResourcesDir + @"\200pts.txt"))
         {
            scanText = scanReader.ReadToEnd();
         }

         ProcessWaveform(scanText);
      }

      public static void ProcessWaveform(string waveData)
      {
         // Local buffers of 200 values each; they only feed the printed averages and are discarded
         // when the method returns.
         int[] channel0 = new int[200];
         int[] channel1 = new int[200];
         int[] channel2 = new int[200];
         int[] channel3 = new int[200];
         int[] channel4 = new int[200];
         int[] channel5 = new int[200];
         int[] channel6 = new int[200];
         int[] channel7 = new int[200];

         waveFormData = waveData;
         string delimiter = "\n";
         // Appending a newline when it is missing makes the last piece always empty, so N data
         // rows give N+1 pieces.
         string[] lines = (waveFormData.EndsWith(delimiter) ? waveFormData : waveFormData + delimiter).Split(delimiter.ToCharArray());
         int lineCount = lines.Length;
         Console.WriteLine("wavformSize is: " + lineCount);

         delimiter = "\t";

         // The last split piece is never parsed: a newline is added above to data that lacks one, so
         // that piece is always the empty one after the final newline.
         for (int p = 0; p <= lineCount-2; p++)
         {
            string[] fields = lines[p].Split(delimiter.ToCharArray());
            // Rows with no tab, such as the final empty piece, are skipped and leave their channel
            // slots at zero, which still count in the averages.
            if (fields.Length > 1)
            {
               try
               {
                  if (!string.IsNullOrEmpty(fields[0]))
                  {
                     // Columns map to channels out of order: column 0 to 0, 1 to 4, 2 to 2, 3 to
                     // 6, 4 to 1, 5 to 5, 6 to 3 and 7 to 7.
                     channel0[p] = Int32.Parse(fields[0].Trim());
                  }
                  if (!string.IsNullOrEmpty(fields[1]))
                  {
                     channel4[p] = Int32.Parse(fields[1].Trim());
                  }
                  if (!string.IsNullOrEmpty(fields[2]))
                  {
                     channel2[p] = Int32.Parse(fields[2].Trim());
                  }
                  if (!string.IsNullOrEmpty(fields[3]))
                  {
                     channel6[p] = Int32.Parse(fields[3].Trim());
                  }
                  if (!string.IsNullOrEmpty(fields[4]))
                  {
                     channel1[p] = Int32.Parse(fields[4].Trim());
                  }
                  if (!string.IsNullOrEmpty(fields[5]))
                  {
                     channel5[p] = Int32.Parse(fields[5].Trim());
                  }
                  if (!string.IsNullOrEmpty(fields[6]))
                  {
                     channel3[p] = Int32.Parse(fields[6].Trim());
                  }
                  if (!string.IsNullOrEmpty(fields[7]))
                  {
                     channel7[p] = Int32.Parse(fields[7].Trim());
                  }
               }
               catch (Exception)
               {
                  // The row stops at the first field that fails; fields before it keep their
                  // parsed values and later ones stay zero.
                  Console.WriteLine("Error parsing string!");
               }
            }
         }

         // Reached with 200 or more data rows: 200 rows plus the appended newline give 201 pieces.
         if (lineCount >= 201)
         {
            int rightCount = 0;
            int leftCount = 0;

            foreach (string datum in lines)
            {
               // Length is taken before any trimming, so a piece of one character is skipped while
               // longer rows go on to the column-count check.
               int chunkSize = datum.Length;
               datum.Trim();
               int segNumber = 0;

               if (chunkSize > 1)
               {
                  delimiter = "\t";
                  string[] splitData = datum.Split(delimiter.ToCharArray());

                  // Only rows of exactly eight tab-separated fields are stored; other rows do not
                  // advance the counters. A value Int32.Parse rejects here is not caught and
                  // leaves ProcessWaveform.
                  if (splitData.Length == 8)
                  {
                     // Even columns go to leftData and odd columns to rightData, at offsets 0,
                     // 200, 400 and 600 plus the row count. For the third stored row (count 2),
                     // column 2 goes to leftData[202].
                     foreach (string seg in splitData)
                     {
                        {
                           // The eight ifs run in sequence within the first pass of the foreach,
                           // each raising segNumber for the next, so the whole row is stored then;
                           // later passes find segNumber at 8 and do nothing.
                           if (segNumber == 0)
                           {
                              ParseData.leftData[leftCount] = (Int32.Parse(splitData[segNumber]));
                              segNumber++;
                           }
                           if (segNumber == 1)
                           {
                              ParseData.rightData[rightCount] = (Int32.Parse(splitData[segNumber]));
                              segNumber++;
                           }
                           if (segNumber == 2)
                           {
                              ParseData.leftData[200 + leftCount] = (Int32.Parse(splitData[segNumber]));
                              segNumber++;
                           }
                           if (segNumber == 3)
                           {
                              ParseData.rightData[200 + rightCount] = (Int32.Parse(splitData[segNumber]));
                              segNumber++;
                           }
                           if (segNumber == 4)
                           {
                              ParseData.leftData[400 + leftCount] = (Int32.Parse(splitData[segNumber]));
                              segNumber++;
                           }
                           if (segNumber == 5)
                           {
                              ParseData.rightData[400 + rightCount] = (Int32.Parse(splitData[segNumber]));
                              segNumber++;
                           }
                           if (segNumber == 6)
                           {
                              // The post-increments here and at column 7 advance leftCount and
                              // rightCount once per stored row, keeping both counts equal.
                              ParseData.leftData[600 + leftCount++] = (Int32.Parse(splitData[segNumber]));
                              segNumber++;
                           }
                           if (segNumber == 7)
                           {
                              ParseData.rightData[600 + rightCount++] = (Int32.Parse(splitData[segNumber]));
                              segNumber++;
                           }
                        }
                     }
                  }
               }
            }
         }

         // Only the array of pieces is cleared to nulls; waveFormData still holds the full text
         // for GetData.
         Array.Clear(lines, 0, lines.Length);

         // Average runs over all 200 slots, including rows that were skipped or never present,
         // which stay zero.
         Console.WriteLine("Ch0 average is: " + channel0.Average());
         Console.WriteLine("Ch1 average is: " + channel1.Average());
         Console.WriteLine("Ch2 average is: " + channel2.Average());
         Console.WriteLine("Ch3 average is: " + channel3.Average());
         Console.WriteLine("Ch4 average is: " + channel4.Average());
         Console.WriteLine("Ch5 average is: " + channel5.Average());
         Console.WriteLine("Ch6 average is: " + channel6.Average());
         Console.WriteLine("Ch7 average is: " + channel7.Average());

      }

      public static int[] GetRightData()
      {
         return rightData;
      }

      public static int[] GetLeftData()
      {
         return leftData;
      }
      public static string GetData()
      {
         return waveFormData;
      }

      public static int[] GetMaxData()
      {
         return maxData;
      }

      public static void SetMaxData(string[] maxs)
      {
         // Entry i goes into maxData[i]; only FormatException is caught, so on a bad number the
         // slot keeps its earlier value and that value is printed.
         for (int i = 0; i < maxs.Length; i++)
         {
            maxs[i].Trim();
            try
            {
               ParseData.maxData[i] = Int32.Parse(maxs[i]);
            }
            catch (FormatException)
            {
               Console.WriteLine($"Bad Number");
            }

            Console.WriteLine(maxData[i]);
         }
      }
   }


}
