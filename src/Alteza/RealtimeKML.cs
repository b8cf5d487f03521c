/*
 * Keeps a list of named devices, each with its latest position and a ring of recent track points,
 * and rewrites a KML data file on disk whenever the followed device receives a position update.
 * Construction picks a folder that can be written and two file paths in it. Adding the first
 * device writes a second KML file holding a network link to the data file with a one-second
 * refresh, and opens that file with the shell. OnGGADataUpdate stores each fix in the matching
 * device record; only for the followed device does it call WriteFile, which builds the whole
 * document in memory from every device and overwrites the data file. View and path settings live
 * in one Setting object that each rewrite reads.
 */
namespace Alteza
{
  using System;
  using System.Collections;
  using System.Configuration;
  using System.Data;
  using System.Diagnostics;
  using System.Drawing;
  using System.Globalization;
  using System.IO;
  using System.Text;
  using System.Threading;
  using System.Windows.Forms;
  using System.Xml;
  using Microsoft.Win32;
  
  public class RealTimekml : IDisposable
  {
      // Events
      public event EventHandler TrackingDevChanged;

      // Nested Types
      private class DevData
      {
          /// <summary>
          /// Used for the icon and track line colours, written in KML's alpha, blue, green, red hex
          /// order.
          /// </summary>
          public Color DevColor;
          /// <summary>
          /// Stays false until OnGGADataUpdate sees a nonzero Module1.nh. Until then, new track
          /// points overwrite the same ring slot, and WriteFile zooms out to a 3000000 range.
          /// </summary>
          public bool FirstFixed;
          /// <summary>
          /// AddDev, FollowDev and RemoveDev together keep this flag set on at most one device, the
          /// same one FollowingData points to.
          /// </summary>
          public bool FollowThisDev;
          public double HDOP;
          public double Height;
          public int LastUpdateTickCount;
          public double Latitude;
          public double Longitude;
          /// <summary>
          /// Ring of NodeSize "lon,lat,height\n" strings. NodeCount is the next slot to write, so
          /// the oldest entry sits at NodeCount and the newest at NodeCount - 1.
          /// </summary>
          public string[] LatestNodes;
          public string DevName;
          public int NodeCount;
          public double Speed;
          /// <summary>
          /// Counts how many rewrites in a row found a course of exactly 0 and reused LastCourse
          /// instead. The sixth such rewrite accepts the 0.
          /// </summary>
          public uint ZeroCourseCnt;
          /// <summary>
          /// Degrees, brought into the range 0 to 360 by OnGGADataUpdate before it is stored.
          /// </summary>
          public double Course;
      }

      /// <summary>
      /// Picks how WriteFile computes the LookAt heading: Offset adds ViewDirectionTune to the
      /// followed device's course, and Absolute uses ViewDirectionTune alone.
      /// </summary>
      public enum ViewDirectionGroup
      {
          Offset,
          Absolute
      }

      private class Setting
      {
          /// <summary>
          /// Length of every device's ring of track points. Changing it through MaxNodeSize
          /// rebuilds the existing rings.
          /// </summary>
          public int NodeSize;

          public bool FlyToView;

          /// <summary>
          /// Degrees, clamped to 0..90 by the ViewAngle setter. WriteFile turns it into tilt = 90 -
          /// ViewAngle, so 90 gives tilt 0 and 30 gives tilt 60.
          /// </summary>
          public int ViewAngle;

          /// <summary>
          /// Written as the LookAt range once the followed device has its first fix.
          /// </summary>
          public int ViewRange;

          public ViewDirectionGroup ViewGroup;

          public double ViewDirectionTune;

          public int PathWidth;

          /// <summary>
          /// Percent. It becomes the line alpha byte as PathOpacity * 255 / 100, so 70 gives 178,
          /// written as "b2".
          /// </summary>
          public int PathOpacity;

          /// <summary>
          /// Path_3D switches points and tracks to absolute altitude. Path_OntoGround and
          /// Path_Extrude only take effect when Path_3D is also set.
          /// </summary>
          public bool Path_3D;
          public bool Path_OntoGround;
          public bool Path_Extrude;
          

  }
 

      // Fields
      private string Directory;

      /// <summary>
      /// Data KML that WriteFile overwrites on each update and that the network link points to.
      /// </summary>
      private string FilePath;

      /// <summary>
      /// Small KML holding only the network link. It is written when the first device is added and
      /// whenever FlyToView is set.
      /// </summary>
      private string NetworkLinkFilePath;

      /// <summary>
      /// Holds whichever writer was created last. SetFilePath, WriteNetworkLinkFile and WriteFile
      /// each assign a fresh writer before building a document.
      /// </summary>
      private XmlTextWriter DesFile;

      private double LastAngle;

      private double LastRange;

      /// <summary>
      /// Last course accepted by WriteFile, reused while the followed device reports a course of
      /// exactly 0.
      /// </summary>
      private double LastCourse;

      /// <summary>
      /// DevData records in the order they were added. RemoveDev promotes index 0, and WriteFile
      /// locks this list while reading it.
      /// </summary>
      private ArrayList Data;

      /// <summary>
      /// Followed device, or null when the list is empty. WriteFile does nothing while it is null.
      /// </summary>
      private DevData FollowingData;

      private Setting mySetting;

      // Methods
      public RealTimekml()
      {
          // A null folder from the settings is replaced with the temp folder inside SetFilePath.
          this.Directory = new ApplicationSettings().GoogleEarthRealTimeDir;
          // SetFilePath returns false if the folder is missing or cannot be written; the dialog
          // loop then asks for another folder until one can be written.
          if (!this.SetFilePath())
          {
              do
              {
                  MessageBox.Show("RT kml:Cannot find desired output folder for Google Earth kml, please specify one.\r\n" + this.Directory, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                  FolderBrowserDialog dialog = new FolderBrowserDialog();
                  dialog.ShowDialog();
                  this.Directory = dialog.SelectedPath;
              }
              while (!this.SetFilePath());
          }
          this.mySetting = new Setting();
          // Each device keeps the last 500 track points by default.
          this.mySetting.NodeSize = 500;
          this.mySetting.FlyToView = true;
          this.mySetting.ViewAngle = 90;
          this.mySetting.ViewRange = 1000;
          this.mySetting.PathWidth = 3;
          this.mySetting.PathOpacity = 70;
          this.mySetting.Path_3D = false;
          this.mySetting.Path_OntoGround = false;
          this.mySetting.Path_Extrude = false;
          // With Absolute and a tune of 0, the default heading is always 0 whatever the device's
          // course.
          this.mySetting.ViewGroup = ViewDirectionGroup.Absolute;
          this.mySetting.ViewDirectionTune = 0.0;
          this.LastCourse = 0.0;
          this.Data = new ArrayList();
      }

      /// <summary>
      /// Returns false, changing nothing, when the name is already in the list. Otherwise it
      /// appends a new record and raises TrackingDevChanged.
      /// </summary>
      public bool AddDev(string DevName, Color DevColor)
      {
          DevData data;
          IEnumerator enumerator = this.Data.GetEnumerator();
          try
          {
              while (enumerator.MoveNext())
              {
                  if (((DevData) enumerator.Current).DevName == DevName)
                  {
                      return false;
                  }
              }
          }
          finally
          {
              IDisposable disposable = enumerator as IDisposable;
              if (disposable != null)
              {
                  disposable.Dispose();
              }
          }
          data = new DevData();
          data.DevName = DevName;
          data.NodeCount = 0;
          data.DevColor = DevColor;
          // The ring is sized from the NodeSize in force at this moment, and every slot starts
          // null.
          data.LatestNodes = new string[this.mySetting.NodeSize];
          data.ZeroCourseCnt = 0;
          data.FirstFixed = false;
          // Only the first device added to an empty list becomes followed automatically, and only
          // then is the network link file written and opened.
          if (this.Data.Count == 0)
          {
              data.FollowThisDev = true;
              this.FollowingData = data;
              this.WriteNetworkLinkFile();
          }
          this.Data.Add(data);
          EventArgs args = new EventArgs();
          if (this.TrackingDevChanged != null)
          {
              this.TrackingDevChanged(this, args);
          }
          return true;
      }

      /// <summary>
      /// Makes the named device the followed one in two passes: find it first, then clear every
      /// flag before setting its own. An unknown name returns false and leaves the current followed
      /// device unchanged.
      /// </summary>
      public bool FollowDev(string DevName)
      {
          DevData data = null;
          IEnumerator enumerator = this.Data.GetEnumerator();
          try
          {
              while (enumerator.MoveNext())
              {
                  DevData current = (DevData) enumerator.Current;
                  if (current.DevName == DevName)
                  {
                      data = current;
                      break;
                  }
              }
          }
          finally
          {
              IDisposable disposable = enumerator as IDisposable;
              if (disposable != null)
              {
                  disposable.Dispose();
              }
          }
          if (data == null)
          {
              return false;
          }
          // Clearing every flag, not just FollowingData's, keeps the single-followed-device rule
          // even if flags and FollowingData were out of step.
          enumerator = this.Data.GetEnumerator();
          try
          {
              while (enumerator.MoveNext())
              {
                  ((DevData) enumerator.Current).FollowThisDev = false;
              }
          }
          finally
          {
              IDisposable disposable2 = enumerator as IDisposable;
              if (disposable2 != null)
              {
                  disposable2.Dispose();
              }
          }
          this.FollowingData = data;
          data.FollowThisDev = true;
          EventArgs args = new EventArgs();
          if (this.TrackingDevChanged != null)
          {
              this.TrackingDevChanged(this, args);
          }
          return true;
      }

      private void CloseFile()
      {   
          // Closes whichever writer DesFile holds at this moment, which is the one from the most
          // recent document build.
          this.DesFile.Close();
      }

      /// <summary>
      /// Only the explicit Dispose path closes the writer; the false case does nothing.
      /// </summary>
      protected virtual void Dispose(bool bDisposing)
      {
          if (bDisposing)
          {
              this.CloseFile();
          }
      }

      public void Dispose()
      {
          this.Dispose(true);
          GC.SuppressFinalize(this);
      }

      /// <summary>
      /// Removes the named device and raises TrackingDevChanged; returns false if the name is not
      /// found.
      /// </summary>
      public bool RemoveDev(string DevName)
      {
          IEnumerator enumerator = this.Data.GetEnumerator();
          try
          {
              while (enumerator.MoveNext())
              {
                  DevData current = (DevData) enumerator.Current;
                  if (current.DevName == DevName)
                  {
                      // The method returns right after this removal, so the enumerator is never
                      // advanced over the changed list.
                      this.Data.Remove(current);
                      if (current.FollowThisDev)
                      {
                          // When the followed device is removed, the device now at index 0 takes
                          // over; an empty list leaves no followed device and stops WriteFile
                          // output.
                          if (this.Data.Count > 0)
                          {
                              this.FollowingData = (DevData) this.Data[0];
                              this.FollowingData.FollowThisDev = true;
                          }
                          else
                          {
                              this.FollowingData = null;
                          }
                      }
                      if (this.TrackingDevChanged != null)
                      {
                          this.TrackingDevChanged(this, new EventArgs());
                      }
                      return true;
                  }
              }
          }
          finally
          {
              IDisposable disposable = enumerator as IDisposable;
              if (disposable != null)
              {
                  disposable.Dispose();
              }
          }
          return false;
      }

      private bool SetFilePath()
      {
          // With no configured folder, the temp path is used; Path.Combine joins it with the file
          // names below.
          if (this.Directory == null)
          {
              this.Directory = Path.GetTempPath().TrimEnd(new char[] { '\\' });
          }
          // A folder that is missing or cannot be written gives false, so the caller asks for another.
          try
          {
              // Path.GetTempFileName creates an empty file in the temp folder and returns its
              // path. Only its name without extension is kept and joined to Directory with ".kml",
              // so each run gets unique file names.
              string filePath = Path.Combine(this.Directory, Path.GetFileNameWithoutExtension(Path.GetTempFileName()) + ".kml");
              this.FilePath = filePath;
              // File.Delete does nothing when the file does not exist, so this only clears a
              // leftover file with the same name.
              File.Delete(filePath);
              string networkLinkFilePath = Path.Combine(this.Directory, Path.GetFileNameWithoutExtension(Path.GetTempFileName()) + ".kml");
              this.NetworkLinkFilePath = networkLinkFilePath;
              File.Delete(networkLinkFilePath);
              // Writing and closing a minimal kml document is the actual test that the folder can
              // be written; an exception here makes the method return false.
              XmlTextWriter xmlWriter = new XmlTextWriter(new FileStream(this.FilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read), Encoding.UTF8);
              this.DesFile = xmlWriter;
              this.DesFile.WriteStartDocument();
              this.DesFile.WriteStartElement("kml", "http://earth.google.com/kml/2.0");
              this.DesFile.WriteEndDocument();
              this.DesFile.Flush();
              this.DesFile.Close();
              return true;
          }
          catch (Exception)
          {
              return false;
          }
      }

      /// <summary>
      /// Builds the network link KML in memory, copies it to NetworkLinkFilePath, and opens that
      /// file with the shell. Any registry or file failure is swallowed; only a failed launch shows
      /// a message.
      /// </summary>
      private void WriteNetworkLinkFile()
      {
          try
          {
              RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Google\Google Earth Plus", true);
              if (key != null)
              {
                  double flySpeed = Convert.ToDouble((string) key.GetValue("FlySpeed-4_3"));
                  if (flySpeed < 0.8)
                  {
                      key.SetValue("FlySpeed-4_3", 0.8);
                  }
              }
          }
          catch (Exception)
          {
          }
          // Initial capacity only; the MemoryStream grows if the document is larger.
          MemoryStream stream = new MemoryStream(0x200000);
          XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8);
          this.DesFile = writer;
          writer.Formatting = Formatting.Indented;
          this.DesFile.WriteStartDocument();
          this.DesFile.WriteStartElement("kml", "http://earth.google.com/kml/2.2");
          this.DesFile.WriteStartElement("Folder");
          this.DesFile.WriteElementString("name", "Alteza");
          this.DesFile.WriteElementString("open", "1");
          this.DesFile.WriteStartElement("NetworkLink");
          this.DesFile.WriteElementString("name", "Alteza");
          this.DesFile.WriteElementString("open", "1");
          if (this.mySetting.FlyToView)
          {
              this.DesFile.WriteElementString("flyToView", "1");
          }
          this.DesFile.WriteStartElement("Link");
          // Absolute path of the data file, so the link works from wherever the link file is
          // opened.
          this.DesFile.WriteElementString("href", this.FilePath);
          this.DesFile.WriteElementString("refreshMode", "onInterval");
          // With onInterval and 1, the viewer re-reads the data file every second, which picks up
          // WriteFile's rewrites.
          this.DesFile.WriteElementString("refreshInterval", "1");
          this.DesFile.WriteElementString("viewRefreshMode", "onStop");
          this.DesFile.WriteElementString("viewRefreshTime", "1");
          // WriteEndDocument closes every element still open (Link, NetworkLink, Folder, kml) in
          // one call.
          this.DesFile.WriteEndDocument();
          this.DesFile.Flush();
          this.DesFile.Close();
          string linkFilePath = this.NetworkLinkFilePath;
          try
          {
              FileStream fileStream = new FileStream(linkFilePath, FileMode.Create, FileAccess.Write, FileShare.Read);
              byte[] buffer = stream.ToArray();
              fileStream.Write(buffer, 0, buffer.Length);
              fileStream.Close();
              try
              {
                  // Process.Start on a file path opens it with the program the shell associates
                  // with ".kml".
                  Process.Start(linkFilePath);
              }
              catch (Exception)
              {
                  MessageBox.Show("Could not start Google Earth", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Hand);
              }
          }
          catch (Exception)
          {
          }
      }

      /// <summary>
      /// Rebuilds the data KML from all devices: a LookAt on the followed device, one Style and one
      /// Placemark per device, then a Tracks folder with each device's ring. Nothing is written
      /// while no device is followed.
      /// </summary>
      private void WriteFile()
      {
          Setting mySetting = this.mySetting;
          // The angle goes to radians here and straight back to degrees for the tilt, so the net
          // effect is tilt = 90 - ViewAngle.
          double num = (mySetting.ViewAngle * 3.1415926535897931) / 180.0;
          double num2 = mySetting.ViewRange;
          double course = 0.0;
          bool flag = mySetting.Path_3D;
          bool flag2 = mySetting.Path_OntoGround;
          bool flag3 = mySetting.Path_Extrude;
          DevData followingData = this.FollowingData;
          if (followingData != null)
          {
              if (!followingData.FirstFixed)
              {
                  num2 = 3000000.0;
              }
              // A course of exactly 0 is treated as missing for up to five rewrites in a row.
              // Counts 0 through 4 reuse LastCourse, and at count 5 the 0 is accepted and the
              // count resets.
              if ((followingData.Course == 0.0) && (followingData.ZeroCourseCnt < 5))
              {
                  course = this.LastCourse;
                  followingData.ZeroCourseCnt++;
              }
              else
              {
                  course = followingData.Course;
                  this.LastCourse = followingData.Course;
                  followingData.ZeroCourseCnt = 0;
              }
              MemoryStream stream = new MemoryStream(0x200000);
              XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8);
              this.DesFile = writer;
              writer.Formatting = Formatting.Indented;
              this.DesFile.WriteStartDocument();
              this.DesFile.WriteStartElement("kml", "http://earth.google.com/kml/2.0");
              this.DesFile.WriteStartElement("Document");
              this.DesFile.WriteStartElement("LookAt");
              this.DesFile.WriteElementString("longitude", followingData.Longitude.ToString(CultureInfo.InvariantCulture));
              this.DesFile.WriteElementString("latitude", followingData.Latitude.ToString(CultureInfo.InvariantCulture));
              // In 3D mode the LookAt uses the device height, with negative values written as 0.
              // Otherwise the altitude is always 0.
              if (flag)
              {
                  if (followingData.Height < 0.0)
                  {
                      this.DesFile.WriteElementString("altitude", "0");
                  }
                  else
                  {
                      this.DesFile.WriteElementString("altitude", followingData.Height.ToString(CultureInfo.InvariantCulture));
                  }
                  this.DesFile.WriteElementString("altitudeMode", "absolute");
              }
              else
              {
                  this.DesFile.WriteElementString("altitude", "0");
                  this.DesFile.WriteElementString("altitudeMode", "absolute");
              }
              this.DesFile.WriteElementString("range", num2.ToString(CultureInfo.InvariantCulture));
              double tilt = 90.0 - ((num * 180.0) / 3.1415926535897931);
              this.DesFile.WriteElementString("tilt", tilt.ToString(CultureInfo.InvariantCulture));
              mySetting = this.mySetting;
              // Offset example: tune 30 plus course 350 gives 380, which the loops below wrap to
              // 20. Absolute ignores the course entirely.
              if (mySetting.ViewGroup == ViewDirectionGroup.Offset)
              {
                  course = mySetting.ViewDirectionTune + course;
              }
              else if (mySetting.ViewGroup == ViewDirectionGroup.Absolute)
              {
                  course = mySetting.ViewDirectionTune;
              }
              // Both loops bring any finite heading into [0, 360) before it is written.
              while (course >= 360.0)
              {
                  course -= 360.0;
              }
              while (course < 0.0)
              {
                  course += 360.0;
              }
              this.DesFile.WriteElementString("heading", course.ToString(CultureInfo.InvariantCulture));
              this.DesFile.WriteEndElement();
              // Holds the list's monitor while the three passes below read every device; it is
              // released after the document is closed.
              Monitor.Enter(this.Data);
              string stoppedIcon = "http://maps.google.com/mapfiles/kml/shapes/donut.png";
              string movingIcon = "http://maps.google.com/mapfiles/kml/shapes/arrow.png";
              string iconScale = "0.6";
              // First pass: one Style per device, with its id set to the device name so that each
              // Placemark can refer to it as "#name".
              foreach (DevData dev in this.Data)
              {
                  string icon = (dev.Speed > 0.0) ? movingIcon : stoppedIcon;
                  // KML colours are alpha, blue, green, red. The fixed alpha is B0 and the
                  // channels are upper-case hex, so red (255,0,0) becomes "B00000FF".
                  string iconColor = "B0" + Convert.ToString(dev.DevColor.B, 16).ToUpper().PadLeft(2, '0') + Convert.ToString(dev.DevColor.G, 16).ToUpper().PadLeft(2, '0') + Convert.ToString(dev.DevColor.R, 16).ToUpper().PadLeft(2, '0');
                  this.DesFile.WriteComment(dev.DevName);
                  this.DesFile.WriteStartElement("Style");
                  this.DesFile.WriteAttributeString("id", dev.DevName);
                  // With more than one device, labels are shrunk to scale 0 so only the icons
                  // show.
                  if (this.Data.Count > 1)
                  {
                      this.DesFile.WriteStartElement("LabelStyle");
                      this.DesFile.WriteElementString("scale", "0");
                      this.DesFile.WriteEndElement();
                  }
                  this.DesFile.WriteStartElement("IconStyle");
                  this.DesFile.WriteElementString("color", iconColor);
                  this.DesFile.WriteElementString("scale", iconScale);
                  this.DesFile.WriteStartElement("Icon");
                  this.DesFile.WriteElementString("href", icon);
                  this.DesFile.WriteEndElement();
                  if (dev.Speed != 0.0)
                  {
                      // Rotates the icon by the course plus 180, truncated and wrapped: a course
                      // of 10.7 gives 190, and 200 gives 20.
                      int heading = ((int) (dev.Course + 180.0)) % 360;
                      this.DesFile.WriteElementString("heading", heading.ToString());
                  }
                  this.DesFile.WriteEndElement();
                  this.DesFile.WriteEndElement();
              }
              // Second pass: one point Placemark per device, styled through its "#name" reference.
              foreach (DevData dev in this.Data)
              {
                  this.DesFile.WriteStartElement("Placemark");
                  // With a single device, the label shows speed divided by 3.6 (36 gives 10 m/s),
                  // altitude and HDOP, or "Unknown Speed" when the speed is negative. With several
                  // devices, it shows speed in km/h and the device name.
                  if (this.Data.Count == 1)
                  {
                      if (followingData.Speed >= 0.0)
                      {
                          double hdop = dev.HDOP;
                          double altitude = Math.Round(dev.Height, 1);
                          double speed = Math.Round(dev.Speed / 3.6, 1);
                          this.DesFile.WriteElementString("name", "SPD: " + speed.ToString(CultureInfo.InvariantCulture) + "m/s, ALT:" + altitude.ToString(CultureInfo.InvariantCulture) + "m" + ", HDOP: " + hdop.ToString(CultureInfo.InvariantCulture));
                      }
                      else
                      {
                          double hdop = dev.HDOP;
                          double altitude = Math.Round(dev.Height, 1);
                          this.DesFile.WriteElementString("name", "Unknown Speed, ALT:" + altitude.ToString(CultureInfo.InvariantCulture) + "m" + ", HDOP: " + hdop.ToString(CultureInfo.InvariantCulture));
                      }
                  }
                  else
                  {
                      double speed = Math.Round(dev.Speed, 1);
                      this.DesFile.WriteElementString("name", "(" + speed.ToString(CultureInfo.InvariantCulture) + "km/h) " + dev.DevName);
                  }
                  this.DesFile.WriteElementString("styleUrl", "#" + dev.DevName);
                  this.DesFile.WriteStartElement("Point");
                  if (flag)
                  {
                      this.DesFile.WriteElementString("altitudeMode", "absolute");
                  }
                  else
                  {
                      this.DesFile.WriteElementString("altitudeMode", "clampToGround");
                  }
                  // Negative heights are written as 0 altitude, matching how the track points are
                  // stored.
                  if (dev.Height < 0.0)
                  {
                      this.DesFile.WriteElementString("coordinates", dev.Longitude.ToString(CultureInfo.InvariantCulture) + "," + dev.Latitude.ToString(CultureInfo.InvariantCulture) + ",0");
                  }
                  else
                  {
                      this.DesFile.WriteElementString("coordinates", dev.Longitude.ToString(CultureInfo.InvariantCulture) + "," + dev.Latitude.ToString(CultureInfo.InvariantCulture) + "," + dev.Height.ToString(CultureInfo.InvariantCulture));
                  }
                  this.DesFile.WriteEndElement();
                  this.DesFile.WriteEndElement();
              }
              // Third pass: every device's track goes inside one Tracks folder, which is closed
              // after the loop.
              this.DesFile.WriteStartElement("Folder");
              this.DesFile.WriteElementString("name", "Tracks");
              foreach (DevData dev in this.Data)
              {
                  this.DesFile.WriteStartElement("Placemark");
                  this.DesFile.WriteElementString("name", "Track");
                  this.DesFile.WriteStartElement("Style");
                  this.DesFile.WriteStartElement("LineStyle");
                  // Unlike the icon colour, this hex is lower case and the alpha comes from
                  // PathOpacity: 70 gives "b2", so colour (R0,G128,B255) becomes "b2ff8000".
                  this.DesFile.WriteElementString("color", Convert.ToString(this.mySetting.PathOpacity * 255 / 100, 16).PadLeft(2, '0') + Convert.ToString(dev.DevColor.B, 16).PadLeft(2, '0') + Convert.ToString(dev.DevColor.G, 16).PadLeft(2, '0') + Convert.ToString(dev.DevColor.R, 16).PadLeft(2, '0'));
                  this.DesFile.WriteElementString("width", this.mySetting.PathWidth.ToString());
                  this.DesFile.WriteEndElement();
                  this.DesFile.WriteEndElement();
                  this.DesFile.WriteStartElement("MultiGeometry");
                  this.DesFile.WriteStartElement("LineString");
                  this.DesFile.WriteElementString("tessellate", "0");
                  if (flag)
                  {
                      if (flag3)
                      {
                          this.DesFile.WriteElementString("extrude", "true");
                      }
                      this.DesFile.WriteElementString("altitudeMode", "absolute");
                  }
                  else
                  {
                      this.DesFile.WriteElementString("altitudeMode", "clampToGround");
                  }
                  this.DesFile.WriteStartElement("coordinates");
                  // Writes the ring oldest first: slots NodeCount to the end, then 0 to NodeCount
                  // - 1. With NodeSize 5 and NodeCount 2, the order is 2,3,4,0,1.
                  for (int i = dev.NodeCount; i < this.mySetting.NodeSize; i++)
                  {
                      this.DesFile.WriteString(dev.LatestNodes[i]);
                  }
                  for (int i = 0; i < dev.NodeCount; i++)
                  {
                      this.DesFile.WriteString(dev.LatestNodes[i]);
                  }
                  this.DesFile.WriteEndElement();
                  this.DesFile.WriteEndElement();
                  this.DesFile.WriteEndElement();
                  this.DesFile.WriteEndElement();
                  // The ground shadow is added only when both Path_3D and Path_OntoGround are set.
                  // It repeats the same points clamped to the ground.
                  if (flag && flag2)
                  {
                      this.DesFile.WriteStartElement("Placemark");
                      this.DesFile.WriteElementString("name", "TrackShadow");
                      this.DesFile.WriteStartElement("Style");
                      this.DesFile.WriteStartElement("LineStyle");
                      // Each colour channel is scaled to 65% with integer division, so 200 becomes
                      // 130 ("82") and the shadow is darker than the track.
                      this.DesFile.WriteElementString("color", Convert.ToString(this.mySetting.PathOpacity * 255 / 100, 16).PadLeft(2, '0') + Convert.ToString(dev.DevColor.B * 65 / 100, 16).PadLeft(2, '0') + Convert.ToString(dev.DevColor.G * 65 / 100, 16).PadLeft(2, '0') + Convert.ToString(dev.DevColor.R * 65 / 100, 16).PadLeft(2, '0'));
                      this.DesFile.WriteElementString("width", this.mySetting.PathWidth.ToString());
                      this.DesFile.WriteEndElement();
                      this.DesFile.WriteEndElement();
                      this.DesFile.WriteStartElement("MultiGeometry");
                      this.DesFile.WriteStartElement("LineString");
                      this.DesFile.WriteElementString("tessellate", "0");
                      this.DesFile.WriteElementString("altitudeMode", "clampToGround");
                      this.DesFile.WriteStartElement("coordinates");
                      for (int i = dev.NodeCount; i < this.mySetting.NodeSize; i++)
                      {
                          this.DesFile.WriteString(dev.LatestNodes[i]);
                      }
                      for (int i = 0; i < dev.NodeCount; i++)
                      {
                          this.DesFile.WriteString(dev.LatestNodes[i]);
                      }
                      this.DesFile.WriteEndElement();
                      this.DesFile.WriteEndElement();
                      this.DesFile.WriteEndElement();
                      this.DesFile.WriteEndElement();
                  }
              }
              // Closes the Tracks folder; WriteEndDocument then closes Document and kml.
              this.DesFile.WriteEndElement();
              this.DesFile.WriteEndDocument();
              Monitor.Exit(this.Data);
              this.DesFile.Flush();
              this.DesFile.Close();
              try
              {
                  // FileMode.Create truncates the old file. Any failure to write is ignored, and
                  // the next update writes the whole document again.
                  FileStream fileStream = new FileStream(this.FilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                  byte[] buffer = stream.ToArray();
                  fileStream.Write(buffer, 0, buffer.Length);
                  fileStream.Close();
              }
              catch (Exception)
              {
              }
          }
      }

      /// <summary>
      /// Looks up the named device, stores the fix read through the Module1 functions, adds a track
      /// point, and rewrites the data file if this device is followed. An unknown name returns
      /// before anything is written.
      /// </summary>
      public unsafe void OnGGADataUpdate(string DevName, NMEA* nmea)
      {
          DevData data = null;
          foreach (DevData current in this.Data)
          {
              if (current.DevName == DevName)
              {
                  data = current;
                  break;
              }
          }
          if (data == null)
          {
              return;
          }
          bool update;
          // Before the first fix, a nonzero Module1.nh marks the device fixed. Without it, the
          // position is still stored when nf is nonzero or ng is neither 90 nor 0.
          if (!data.FirstFixed)
          {
              if (Module1.nh(nmea) != 0)
              {
                  data.FirstFixed = true;
                  update = true;
              }
              else
              {
                  update = (Module1.nf(nmea) != 0.0) || ((Module1.ng(nmea) != 90.0) && (Module1.ng(nmea) != 0.0));
              }
          }
          else
          {
              // After the first fix, only updates with a nonzero Module1.nh change the stored
              // position.
              update = Module1.nh(nmea) != 0;
          }
          if (update)
          {
              data.Longitude = Module1.ng(nmea);
              data.Latitude = Module1.nf(nmea);
              // The stored height is the sum of the two Module1 values.
              data.Height = Module1.nk(nmea) + Module1.nl(nmea);
              data.Speed = Module1.oh(nmea);
              data.Course = Module1.oi(nmea);
              data.HDOP = Module1.nj(nmea);
              // Brings the course into [0, 360]: -30 becomes 330 and 370 becomes 10, while exactly
              // 360 is kept.
              while (data.Course < 0.0)
              {
                  data.Course += 360.0;
              }
              while (data.Course > 360.0)
              {
                  data.Course -= 360.0;
              }
              // Negative heights go into the track as 0, the same rule WriteFile uses for the
              // point.
              if (data.Height < 0.0)
              {
                  data.LatestNodes[data.NodeCount] = data.Longitude.ToString(CultureInfo.InvariantCulture) + "," + data.Latitude.ToString(CultureInfo.InvariantCulture) + ",0\n";
              }
              else
              {
                  data.LatestNodes[data.NodeCount] = data.Longitude.ToString(CultureInfo.InvariantCulture) + "," + data.Latitude.ToString(CultureInfo.InvariantCulture) + "," + data.Height.ToString(CultureInfo.InvariantCulture) + "\n";
              }
              // The ring advances only after the first fix, so points taken before it keep
              // replacing one slot. With NodeSize 500, slot 499 is followed by slot 0.
              if (data.FirstFixed)
              {
                  data.NodeCount++;
                  if (data.NodeCount >= this.mySetting.NodeSize)
                  {
                      data.NodeCount = 0;
                  }
              }
          }
          // The rewrite happens even when update was false, so the followed device refreshes its
          // file on every call.
          if (data.FollowThisDev)
          {
              this.WriteFile();
          }
      }

      // Properties
      public string RealTimeDir
      {
          get
          {
              return this.Directory;
          }
      }

      /// <summary>
      /// Setting this rewrites the network link file and opens it again through the shell.
      /// </summary>
      public bool FlyToView
      {
          get
          {
              return this.mySetting.FlyToView;
          }
          set
          {
              this.mySetting.FlyToView = value;
              this.WriteNetworkLinkFile();
          }
      }

      /// <summary>
      /// Out-of-range values are clamped: 120 is stored as 90, and -5 as 0.
      /// </summary>
      public int ViewAngle
      {
          get
          {
              return this.mySetting.ViewAngle;
          }
          set
          {
              if (value > 90)
              {
                  value = 90;
              }
              else if (value < 0)
              {
                  value = 0;
              }
              this.mySetting.ViewAngle = value;
          }
      }

      /// <summary>
      /// Not used until the followed device has its first fix; before that, WriteFile uses 3000000.
      /// </summary>
      public int ViewRange
      {
          get
          {
              return this.mySetting.ViewRange;
          }
          set
          {
              this.mySetting.ViewRange = value;
          }
      }

      public ViewDirectionGroup ViewGroup
      {
          get
          {
              return this.mySetting.ViewGroup;
          }
          set
          {
              this.mySetting.ViewGroup = value;
          }
      }

      /// <summary>
      /// Degrees. WriteFile wraps the final heading into [0, 360), so values outside that range are
      /// accepted here.
      /// </summary>
      public double ViewDirectionTune
      {
          get
          {
              return this.mySetting.ViewDirectionTune;
          }
          set
          {
              this.mySetting.ViewDirectionTune = value;
          }
      }

      public int PathWidth
      {
          get
          {
              return this.mySetting.PathWidth;
          }
          set
          {
              this.mySetting.PathWidth = value;
          }
      }

      public int PathOpacity
      {
          get
          {
              return this.mySetting.PathOpacity;
          }
          set
          {
              this.mySetting.PathOpacity = value;
          }
      }

      public bool Path_3D
      {
          get
          {
              return this.mySetting.Path_3D;
          }
          set
          {
              this.mySetting.Path_3D = value;
          }
      }

      public bool Path_OntoGround
      {
          get
          {
              return this.mySetting.Path_OntoGround;
          }
          set
          {
              this.mySetting.Path_OntoGround = value;
          }
      }

      public bool Path_Extrude
      {
          get
          {
              return this.mySetting.Path_Extrude;
          }
          set
          {
              this.mySetting.Path_Extrude = value;
          }
      }

      /// <summary>
      /// Name of the followed device, or null when no device is followed.
      /// </summary>
      public string FollowingDevice
      {
          get
          {
              DevData data = this.FollowingData;
              if (data == null)
              {
                  return null;
              }
              return data.DevName;
          }
      }

      /// <summary>
      /// Rebuilds each device's ring at the new size, keeping the newest points. It fills the new
      /// array from its end backwards, starting at NodeCount - 1 of the old ring, and then resets
      /// NodeCount to 0 so the oldest kept point is read first.
      /// </summary>
      public int MaxNodeSize
      {
          get
          {
              return this.mySetting.NodeSize;
          }
          set
          {
              this.mySetting.NodeSize = value;
              foreach (DevData data in this.Data)
              {
                  string[] nodes = new string[this.mySetting.NodeSize];
                  int copied = 0;
                  // Example: old size 5 with NodeCount 2 (oldest to newest 2,3,4,0,1) and new size
                  // 3 gives [4,0,1], dropping slots 2 and 3. A larger size leaves the leading
                  // slots null.
                  for (int i = data.NodeCount - 1; (i >= 0) && (copied < nodes.Length); i--)
                  {
                      nodes[nodes.Length - copied - 1] = data.LatestNodes[i];
                      copied++;
                  }
                  for (int i = data.LatestNodes.Length - 1; (i >= data.NodeCount) && (copied < nodes.Length); i--)
                  {
                      nodes[nodes.Length - copied - 1] = data.LatestNodes[i];
                      copied++;
                  }
                  data.LatestNodes = nodes;
                  data.NodeCount = 0;
              }
          }
      }

      /// <summary>
      /// Returns a new array of the device names in the order they were added.
      /// </summary>
      public string[] TrackingDevices
      {
          get
          {
              string[] names = new string[this.Data.Count];
              for (int i = 0; i < this.Data.Count; i++)
              {
                  names[i] = ((DevData) this.Data[i]).DevName;
              }
              return names;
          }
      }
  }
}
