/*
 * Edits the environmental settings held by an environmental manager. When the manager is assigned,
 * the form copies its values into the controls and then subscribes to its change notifications.
 * The sound speed method and profile are kept as a working copy in fields. Radio buttons, the
 * profile loader and the position-based estimate change only that copy and the controls; the two
 * calculator buttons also write their inputs straight to the manager. OK clamps the values, logs
 * each old/new pair, assigns them to the manager and pushes the operating range to every beacon.
 * Notification handlers move onto the UI thread before touching controls, and closing the form
 * unsubscribes them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ixmebex.Colours;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.ApplicationSettings;
using Ixmebex.Environmental;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.SSProfile;
using Ixmebex.SystemManager;
using Ixmebex.UI;
using Ixmebex.UID;

namespace Ixmebex.UIControls
{
		public partial class EnvironmentalMainForm: BaseForm
		{
				/// <summary>
				/// The manager that settings are read from and committed to. It stays null until
				/// EnvironmentalManagerInterface is set, and most handlers assume it has been
				/// assigned by then.
				/// </summary>
				IEnvironmentalManager	m_EnvironmentalManagerInterface;
				/// <summary>
				/// Stored by DeviceProviderInterface. It is used to look up sound speed devices,
				/// position devices and beacons, and only some callers check it for null.
				/// </summary>
				IDeviceProvider			m_iDeviceProvider;
				/// <summary>
				/// Working copy of the profile. It is replaced by reduced profiles from the loader
				/// or the position estimate, and by manager notifications. It reaches the manager
				/// only on OK.
				/// </summary>
				ISoundSpeedProfile		m_SoundSpeedProfile;
				/// <summary>
				/// Working copy of the method. It follows the radio-button handlers and loaders and
				/// is committed only on OK.
				/// </summary>
				Ixmebex.Environmental.SoundSpeedMethod	m_SoundSpeedMethod;
				/// <summary>
				/// Set by unit-aware change events and by profile loads, and it gates the OK
				/// button. It is cleared after the initial load and after a commit.
				/// </summary>
				private bool			m_bModified;
				/// <summary>
				/// Taken from the manager in LoadExistingSettings and stays NaN until then. It is
				/// only read back when OK logs and commits.
				/// </summary>
				private double m_AutoLongitude = double.NaN;

				/// <summary>
				/// Opened once and shared by every instance of the form. OK reads it to decide
				/// whether transceiver power and gain should follow the operating range.
				/// </summary>
				private static readonly ApplicationSerializer _ApplicationSettings =
					ApplicationSerializer.Open(false);

				/// <summary>
				///		Interface into the logging methods
				/// </summary>
				public IUserTransactionLog UserTransactionLog { get; set; }

				/// <summary>
				/// Interface that drives the main application window.
				/// </summary>
				public IMainUIHost MainUIHost { get; set; }

				/// <summary>
				/// Reference to the UI subscription hub.
				/// </summary>
				public UISubscriptionHub UISubscription { get; set; }

				/// <summary>
				/// Write-only. It stores the provider and shows the name of the first sound speed
				/// device in the sensor text box, or N/A when there is none.
				/// </summary>
				public IDeviceProvider DeviceProviderInterface
				{
						set
						{
								// A null assignment is ignored, so the previous provider and the
								// text box contents stay as they were.
								if(null != value)
								{
										m_iDeviceProvider = value;

										// The beacons are all programmed to the same sound speed device
										List<IDevice> soundSpeedDevices = m_iDeviceProvider.GetDevicesByType(typeof(Ixmebex.UID.SoundSpeedDeviceUID));
										if(null != soundSpeedDevices && soundSpeedDevices.Count > 0)
										{
												// Only the first device's name is shown, with a
												// leading space for padding.
												m_SVSensorTextBox.Text = string.Format(" {0}", soundSpeedDevices[0].Name);
										}
										else
										{
												m_SVSensorTextBox.Text = string.Format(" N/A");
										}
								}
						}
				}
				/// <summary>
				/// Copies the manager's current values into the controls, restores the radio
				/// selection, and then clears every modified marker. The result is that the dialog
				/// opens showing the live settings with OK disabled. The
				/// EnvironmentalManagerInterface setter calls it before any subscription is made.
				/// </summary>
				private void LoadExistingSettings()
				{
						if(null != m_EnvironmentalManagerInterface)
						{
							m_PressureToDepthLatitudeDecimalDegrees.Value	= m_EnvironmentalManagerInterface.AutoLatitude;
							m_AutoLongitude = m_EnvironmentalManagerInterface.AutoLongitude;
							m_MeanSoundSpeed.Speed							= m_EnvironmentalManagerInterface.MeanSoundSpeed;
							m_SurfaceSoundSpeed.Speed						= m_EnvironmentalManagerInterface.SurfaceSoundSpeed;
							m_MaximumRange.Range							= m_EnvironmentalManagerInterface.MaximumRange;

							// Make sure all other stuff is invalid until something is selected
							LoadPreviousGoodRadioButtonSettings();

							// These are reset only after all values are written, so filling the
							// controls does not leave the form looking edited. OK stays disabled
							// until the user changes something.
							m_bModified						= false;
							m_OKButton.Enabled				= false;

							Helpers.ClearUserModified(Controls);

						}
				}

				/// <summary>
				/// Rebuilds the radio selection and summary view from the manager's stored method.
				/// It runs after the initial load, after a failed or cancelled profile load, when
				/// no radio button is left checked, and when OK is pressed while the UI is locked.
				/// </summary>
				private void LoadPreviousGoodRadioButtonSettings()
				{
						if(null != m_EnvironmentalManagerInterface)
						{
								// Keeps the summary view and all other tick settings in sync with ILS Environmental Manager
								ClearSummaryView();
								m_SoundSpeedMethod									= m_EnvironmentalManagerInterface.SoundSpeedMethod;

								// SSProfileSettings is separate to avoid unnecessary reprocessing
								if(null == m_SoundSpeedProfile)
								{
										m_SoundSpeedProfile								= m_EnvironmentalManagerInterface.SoundSpeedProfile;
								}

								if(null != m_SoundSpeedProfile && m_SoundSpeedProfile.IsPresent)
								{
										UpdateSummaryView(); // Display the sound speed profile summary in case the user wants to go somewhere else temporarily
								}

								// Both profile buttons start disabled. Only the profile branch,
								// and only with a profile present, turns them back on.
								m_LoadSSPButton.Enabled							= false;
								m_GetProfileFromPositionButton.Enabled			= false;

								// Each branch sets all three buttons itself because the designer
								// turns AutoCheck off for them. Every assignment also raises that
								// button's CheckedChanged handler below.
								if(m_SoundSpeedMethod == SoundSpeedMethod.SoundSpeedProfileMethod)
								{
										if(null != m_SoundSpeedProfile && m_SoundSpeedProfile.IsPresent)
										{
												m_LoadSSPButton.Enabled				= true;
                                                m_GetProfileFromPositionButton.Enabled = true;

												m_SoundSpeedProfileRadioButton.Checked	= true;
												m_DefaultSoundSpeedRadioButton.Checked	= false;
                                                m_SoundSpeedSensorRadioButton.Checked	= false;
										}
										else
										{
												// When the stored method asks for a profile but none
												// is present, the Fixed Values button is shown
												// instead.
												m_DefaultSoundSpeedRadioButton.Checked	= true;
												m_SoundSpeedProfileRadioButton.Checked	= false;
                                                m_SoundSpeedSensorRadioButton.Checked	= false;
										}
								}
								else if(m_SoundSpeedMethod == SoundSpeedMethod.FixedMethod)
								{
										m_DefaultSoundSpeedRadioButton.Checked			= true;
										m_SoundSpeedProfileRadioButton.Checked			= false;
                                        m_SoundSpeedSensorRadioButton.Checked			= false;
								}
								else if(m_SoundSpeedMethod == SoundSpeedMethod.SoundSpeedSensors)
								{
                                        m_SoundSpeedSensorRadioButton.Checked			= true;
                                        m_DefaultSoundSpeedRadioButton.Checked			= false;
                                        m_SoundSpeedProfileRadioButton.Checked			= false;
								}
						}
				}


				/// <summary>
				/// Assigning null stores null and skips both the load and the subscriptions. Each
				/// subscription passes zero as its second argument, and FormClosing removes the
				/// handlers again.
				/// </summary>
				public IEnvironmentalManager EnvironmentalManagerInterface
				{
						get
						{
								return m_EnvironmentalManagerInterface;
						}
						set
						{
								m_EnvironmentalManagerInterface						= value;

								// Loading the Existing System Set up before hooking up the notification
								if(null != m_EnvironmentalManagerInterface)
								{
										LoadExistingSettings();

										m_EnvironmentalManagerInterface.SubscribeTo_MaximumRangeChanged(new BaseSuperDelegate(NotifyMaximumRangeChanged), (long)0);
										m_EnvironmentalManagerInterface.SubscribeTo_SurfaceSoundSpeedChanged(new BaseSuperDelegate(NotifySurfaceSoundSpeedChanged), (long)0);
										m_EnvironmentalManagerInterface.SubscribeTo_MeanSoundSpeedChanged(new BaseSuperDelegate(NotifyMeanSoundSpeedChanged), (long)0);
										m_EnvironmentalManagerInterface.SubscribeTo_SoundSpeedMethodChanged(new BaseSuperDelegate(NotifySoundSpeedMethodChanged), (long)0);

										m_EnvironmentalManagerInterface.SubscribeTo_SSProfileChanged(new BaseSuperDelegate(NotifySoundSpeedProfileChanged), (long)0);

										m_EnvironmentalManagerInterface.SubscribeTo_PressureDepthLatitudeChanged(new BaseSuperDelegate(NotifyPressureDepthLatitudeChanged), (long)0);
										m_EnvironmentalManagerInterface.SubscribeTo_GpsAvailabilityChanged(new BaseSuperDelegate(NotifyGpsAvailabilityChanged), (long)0);

								}
						}
				}

				/// <summary>
				/// Clears the graph and header text. The file name label is left showing the last
				/// profile name.
				/// </summary>
				private void ClearSummaryView()
				{
						m_XYView.RemoveAllChannels();
						m_XYView.Refresh();
						m_LabelProfileHeader.Text = "";
				}

				/// <summary>
				/// Draws the profile as one channel and shows its header and file name. It does
				/// nothing when no profile is present.
				/// </summary>
				private void UpdateSummaryView()
				{
						if(null != m_SoundSpeedProfile && m_SoundSpeedProfile.IsPresent)
						{
								m_XYView.RemoveAllChannels();

								GraphingChannel rawChannel				= new GraphingChannel();
								rawChannel.Name						= "Data";
								rawChannel.Colour					= ApplicationColours.Scheme.ForeColor;
								rawChannel.Width						= 1.0f;
								rawChannel.MarkersVisible			= false;
								rawChannel.ChannelVisible			= true;
								rawChannel.MarkerSize				= 1.0f;

								// Points come back as (depth, speed) sorted by depth. After the
								// swap the view gets speed on X and depth on Y, which matches the
								// axis labels set in the designer.
								List<PointF> listRawData				= ImportRawData(m_SoundSpeedProfile);

								rawChannel.AddRange(listRawData);
								rawChannel.SwapXYs(); // Swap X's/Y's for horizontal display
								m_XYView.AddChannel(rawChannel);

								m_XYView.ZoomToFit();
								m_XYView.Refresh();

								m_SSPFileNameLabel.Text					= m_SoundSpeedProfile.FileName;

								// Profile header
								string strHeader						= string.Empty;
								
								// Header lines are joined with CRLF and tabs are widened to four
								// spaces. For example, the lines "A\tB", null, "C" become "A
								// B\r\n\r\nC".
								if(null != m_SoundSpeedProfile.Header)
								{
										for(int lineCtr = 0; lineCtr < m_SoundSpeedProfile.Header.Count; lineCtr++)
										{
												string strLine = m_SoundSpeedProfile.Header[lineCtr];
												if(null == strLine)						strLine = string.Empty;	// Could have been null.
												strLine = strLine.Replace("\t", "    ");	// Tab's don't display well on winCE.
												strHeader					    += strLine;
												// Last line won't have any of these.
												if(lineCtr < m_SoundSpeedProfile.Header.Count - 1)	strHeader += "\r\n";
										}
								}

								m_LabelProfileHeader.ForeColor			= Color.LightSkyBlue;
								m_LabelProfileHeader.Text				= strHeader;
						}
				}

				/// <summary>
				/// Converts profile samples to (depth, speed) points ordered by depth. Where two
				/// neighbouring points have depths closer than the tolerance, the later one is
				/// dropped, so each depth is drawn once.
				/// </summary>
				private List<PointF> ImportRawData(ISoundSpeedProfile iSSP)
				{
						List<PointF> lpOut = new List<PointF>();

						foreach(ISSProfileSample pProfile in iSSP.SoundSpeedProfileSamples)
						{
								lpOut.Add(new PointF((float)pProfile.Depth,
													 (float)pProfile.SoundSpeed));
						}

						// Sorting by depth makes the plotted line advance steadily down the water
						// column. List.Sort is not stable, so when two samples share a depth,
						// which one is kept does not follow the input order.
						lpOut.Sort((PointF left, PointF right) => left.X.CompareTo(right.X));

						for(int i = 0; i < lpOut.Count; i++)
						{
								if(i < (lpOut.Count - 1))
								{
										if(Math.Abs(lpOut[i].X - lpOut[i + 1].X) < 1.4e-43f)
										{
												lpOut.RemoveAt(i + 1);
												i--;
										}
								}
						}

						return lpOut;
				}


				/// <summary>
				/// Class constructor.
				/// </summary>
				public EnvironmentalMainForm()
				{
					InitializeComponent();

					// Initialise the controls and the colour scheme of the screen
					ApplicationColours.SetContainerControlColours(this);

					// Only the lower limit comes from product settings here. The upper limit is
					// checked when OK is pressed.
					m_MaximumRange.Box.MinValue						= (double) ProductSettings.GetMinimumOperatingRangePossible();

					m_OKButton.Image								= ImageProvider.GetTickImage();
					m_CancelButton.Image							= ImageProvider.GetCancelImage();
					m_CalculateMeanSoundSpeedButton.Image			= ImageProvider.GetCalculatorImage();
					m_CalculateTransceiverSoundSpeedButton.Image	= ImageProvider.GetCalculatorImage();

					m_OKButton.Enabled								= false;
					m_bModified										= false;

					// Selects the fixed sound speed method when a sound speed text box gets focus
					m_MeanSoundSpeed.SpeedBoxFocusEvent				+= DefaultSoundSpeed_MouseEnter;
					m_SurfaceSoundSpeed.SpeedBoxFocusEvent			+= DefaultSoundSpeed_MouseEnter;

					// Every unit-aware child control now reports edits to
					// UnitAwareControlChangeEventHandler, which drives m_bModified and the OK
					// button.
					Helpers.SubscribeToUnitAwareControlChanges(Controls, UnitAwareControlChangeEventHandler);

					// The designer leaves this box NaN. Setting it here gives it a value until
					// LoadExistingSettings replaces it with the manager's AutoLatitude.
					m_PressureToDepthLatitudeDecimalDegrees.Value = 60;

					SettingDayTimeColorsChanged();
				}

				/// <summary>
				/// Shows a new maximum range from the manager, then refetches and redraws the
				/// manager's profile. Doing so replaces any profile loaded in this dialog that has
				/// not yet been committed.
				/// </summary>
				public void NotifyMaximumRangeChanged(object sender, IList<EventArgs> eaList)
				{
						try
						{
								// When called off the UI thread, the same delegate is queued with
								// the same arguments through BeginInvoke and the method returns at
								// once. The queued call then takes the else branch.
								if(Ixmebex.Helpers.FormHelper.InvokeRequired(this))
								{
										Ixmebex.Helpers.FormHelper.BeginInvoke(this, new BaseSuperDelegate(NotifyMaximumRangeChanged), sender, eaList);
								}
								else
								{
										// Every element is cast in the foreach. An argument of any
										// other type throws and ends in the catch below, unlike
										// the handlers that use "as".
										foreach(MaximumRangeChangedEventArgs eaMaximumRange in eaList)
										{
												m_MaximumRange.Range					= eaMaximumRange.MaximumRange;

												// Maximum Range is set in ILS as it determines the colouring of the sound speed profile graphic
												// Call has been moved to the ILS side
												m_SoundSpeedProfile						= m_EnvironmentalManagerInterface.SoundSpeedProfile;
												UpdateSummaryView();
										}
								}
						}
						catch(Exception ex)
						{
								// Exceptions are logged and not rethrown, so a failure here never
								// reaches the notifying manager.
								WindowsEvent.Log(ex);
						}
				}

				public void NotifySurfaceSoundSpeedChanged(object sender, IList<EventArgs> eaList)
				{
						try
						{
								if(Ixmebex.Helpers.FormHelper.InvokeRequired(this))
								{
										Ixmebex.Helpers.FormHelper.BeginInvoke(this, new BaseSuperDelegate(NotifySurfaceSoundSpeedChanged), sender, eaList);
								}
								else
								{
										// The cast works as in the maximum-range handler: an
										// argument of any other type throws and is logged.
										foreach(SoundSpeedChangedEventArgs eaMean in eaList)
										{
												m_SurfaceSoundSpeed.Speed						= eaMean.SoundSpeed;
										}
								}
						}
						catch(Exception ex)
						{
								WindowsEvent.Log(ex);
						}
				}

				public void NotifyMeanSoundSpeedChanged(object sender, IList<EventArgs> eaList)
				{
						try
						{
								if(Ixmebex.Helpers.FormHelper.InvokeRequired(this))
								{
										Ixmebex.Helpers.FormHelper.BeginInvoke(this, new BaseSuperDelegate(NotifyMeanSoundSpeedChanged), sender, eaList);
								}
								else
								{
										foreach(EventArgs ea in eaList)
										{
											// Using "as" skips arguments of other types instead of
											// throwing.
											SoundSpeedChangedEventArgs eaMean = ea as SoundSpeedChangedEventArgs;
											if(eaMean != null)
											{
												m_MeanSoundSpeed.Speed							= eaMean.SoundSpeed;
											}
										}
								}
						}
						catch(Exception ex)
						{
								WindowsEvent.Log(ex);
						}
				}

				public void NotifyPressureDepthLatitudeChanged(object sender, IList<EventArgs> eaList)
				{
						try
						{
								if(Ixmebex.Helpers.FormHelper.InvokeRequired(this))
								{
										Ixmebex.Helpers.FormHelper.BeginInvoke(this, new BaseSuperDelegate(NotifyPressureDepthLatitudeChanged), sender, eaList);
								}
								else
								{
										foreach(EventArgs ea in eaList)
										{
												LatLongChangedEventArgs latLong = ea as LatLongChangedEventArgs;
												// The latitude is applied only while Use GNSS is
												// checked and the value is a number. It is also
												// written to the manager at once rather than waiting
												// for OK.
												if(latLong != null && m_AutoLatitudeFromGPSCheckBox.Checked && !double.IsNaN(latLong.Latitude))
												{
													m_PressureToDepthLatitudeDecimalDegrees.Value = latLong.Latitude;
													m_EnvironmentalManagerInterface.AutoLatitude = latLong.Latitude;
												}
										}
								}
						}
						catch(Exception ex)
						{
								WindowsEvent.Log(ex);
						}
				}

				public void NotifySoundSpeedMethodChanged(object sender, IList<EventArgs> eaList)
				{
						try
						{
								if(Ixmebex.Helpers.FormHelper.InvokeRequired(this))
								{
										Ixmebex.Helpers.FormHelper.BeginInvoke(this, new BaseSuperDelegate(NotifySoundSpeedMethodChanged), sender, eaList);
								}
								else
								{
										// Mirrors the manager's method onto the radio buttons.
										// Each Checked assignment runs that button's
										// CheckedChanged handler, which can update the control
										// states and the method again.
										foreach(SoundSpeedMethodChangedEventArgs ssMethod in eaList)
										{
												m_SoundSpeedMethod								= ssMethod.SoundSpeedMethodValue;

												if(m_SoundSpeedMethod == Ixmebex.Environmental.SoundSpeedMethod.SoundSpeedProfileMethod)
												{
														m_SoundSpeedProfileRadioButton.Checked	= true;
														m_DefaultSoundSpeedRadioButton.Checked	= false;
                                                        m_SoundSpeedSensorRadioButton.Checked	= false;
												}
												else if(m_SoundSpeedMethod == Ixmebex.Environmental.SoundSpeedMethod.FixedMethod)
												{
														m_DefaultSoundSpeedRadioButton.Checked	= true;
														m_SoundSpeedProfileRadioButton.Checked	= false;
                                                        m_SoundSpeedSensorRadioButton.Checked	= false;
												}
												else if(m_SoundSpeedMethod == Ixmebex.Environmental.SoundSpeedMethod.SoundSpeedSensors)
												{
                                                        m_SoundSpeedSensorRadioButton.Checked	= true;
                                                        m_DefaultSoundSpeedRadioButton.Checked	= false;
                                                        m_SoundSpeedProfileRadioButton.Checked	= false;
												}
										}
								}
						}
						catch(Exception ex)
						{
								WindowsEvent.Log(ex);
						}
				}
				
				public void NotifySoundSpeedProfileChanged(object sender, IList<EventArgs> eaList)
				{
						try
						{
								if(Ixmebex.Helpers.FormHelper.InvokeRequired(this))
								{
										Ixmebex.Helpers.FormHelper.BeginInvoke(this, new BaseSuperDelegate(NotifySoundSpeedProfileChanged), sender, eaList);
								}
								else
								{
										// Replaces the working copy with the manager's profile,
										// whether or not the user loaded a different one in this
										// dialog.
										m_SoundSpeedProfile								= m_EnvironmentalManagerInterface.SoundSpeedProfile;
										UpdateSummaryView();
								}
						}
						catch(Exception ex)
						{
								WindowsEvent.Log(ex);
						}
				}

				private void UnitAwareControlChangeEventHandler(object sender, UnitAwareControlChangeEventArgs args)
				{
						switch(args.ChangeType)
						{
								// Other change types are ignored. Because of the |= below, once
								// the form is marked modified it stays so until
								// LoadExistingSettings or a commit resets it.
								case ChangeType.ValueChange:
								case ChangeType.ChangeToReadOnly:
										m_bModified									|= Helpers.HasAtLeastOneUnitAwareControlChanged(Controls);

										// With Sound Speed Profile selected and no profile
										// present, OK stays disabled even after edits, so a method
										// without data cannot be committed.
										if(m_SoundSpeedProfileRadioButton.Checked && !m_SoundSpeedProfile.IsPresent)
										{
												m_OKButton.Enabled							= false;
										}
										else
										{
												m_OKButton.Enabled							= m_bModified;   // Tries to make sure there is a file loaded first
										}

										break;
						}
				}

				/// <summary>
				/// Lets the user browse the manager's profile files, opens the chosen one raw, and
				/// runs it through the reduction dialog. Demonstration profiles are refused and the
				/// reduced profile is adopted as the working copy. Any cancel or failure, including
				/// cancelling the browser itself, leaves bSuccessfullyLoaded false, and the radio
				/// state is then restored from the manager.
				/// </summary>
				private void LoadSSP()
				{
						bool	bSuccessfullyLoaded			= false;

						try
						{
								FileOpenBrowseForm		oFileOpenForm	= new FileOpenBrowseForm();

								// The browser reaches files through a transfer object built on the
								// manager.
								oFileOpenForm.FileTransferInterface = new SSPFileTransfer(m_EnvironmentalManagerInterface);

								oFileOpenForm.NameText				= String.Empty;

								// The list shown to the user is built from the manager's own
								// profile file list.
								List<Ixmebex.SystemManager.IFileDetails> lpDetails = m_EnvironmentalManagerInterface.GetAvailableSoundSpeedProfileFileNames();

								List<FileOpenSaveDetails> lFileDetails	= new List<FileOpenSaveDetails>();

								foreach(Ixmebex.SystemManager.IFileDetails pFile in lpDetails)
								{
										lFileDetails.Add(new FileOpenSaveDetails(pFile.Name, pFile.LastModified, pFile.Description));
								}

								oFileOpenForm.FileDetailsList	= lFileDetails;

								oFileOpenForm.ExtensionsOfInterest =
									new List<string>
									{
										SoundSpeedProfile.FileExtension
									};

								oFileOpenForm.FileLargeImage		= ImageProvider.GetSSPIconLargeImage();
								oFileOpenForm.FileSmallImage		= ImageProvider.GetSSPIconSmallImage();

								if(DialogResult.OK == oFileOpenForm.ShowDialog())
								{
										string strChosenFilename	= oFileOpenForm.NameText;
										string strErrorMessage		= String.Empty;
										// Success and the error text come back through the ref
										// arguments; the returned profile is only used when the
										// flag is true.
										ISoundSpeedProfile iSSP		= m_EnvironmentalManagerInterface.OpenRawSoundSpeedProfile(strChosenFilename, out bSuccessfullyLoaded, out strErrorMessage);

										if(bSuccessfullyLoaded)
										{
												// Need to reduce.
												SSPReductionForm		oSSPReductionForm = new SSPReductionForm();
												oSSPReductionForm.RawSoundSpeedProfile = iSSP;

												if(DialogResult.OK == oSSPReductionForm.ShowDialog())
												{
														// We only use the reduced profile.
														if((strChosenFilename == "DefaultProfile") || (strChosenFilename == "DemoA") || (strChosenFilename == "DemoB"))
														{
																MessageForm.ShowDialog("The profile you selected is for demonstration purposes only.\r\n\r\nEither select a valid sound speed profile or a different sound speed method",
																									  MessageBoxButtons.OK, false, FormStartPosition.CenterScreen);

																bSuccessfullyLoaded							= false;
														}
														else
														{
																m_SoundSpeedProfile							= oSSPReductionForm.ReducedSoundSpeedProfile;
																m_SoundSpeedMethod							= SoundSpeedMethod.SoundSpeedProfileMethod;
																m_bModified									= true;

																m_OKButton.Enabled							= true;

																// Changes the radio buttons to report changes within UI
																m_SoundSpeedProfileRadioButton.Checked		= true;
																// Marking the radio as user-modified is what lets OK
																// see a change, because OK tests UserModified flags
																// rather than m_bModified.
																m_SoundSpeedProfileRadioButton.UserModified	= true;

																UpdateSummaryView();

																bSuccessfullyLoaded							= true;
														}
												}
												else // They cancelled.
												{
														bSuccessfullyLoaded								= false;
												}

												try
												{
														// Disposal errors are swallowed so that they cannot
														// skip the restore check below.
														oSSPReductionForm.Dispose();
												}
												catch
												{
												}
										}
										else
										{
												bSuccessfullyLoaded										= false;
												MessageForm.ShowDialog("Problem importing Sound Speed Profile file: " + strChosenFilename
																								+ "\r\n"
																								+ strErrorMessage,
																								MessageBoxButtons.OK, false, FormStartPosition.CenterScreen);
										}
								}

								try
								{
										oFileOpenForm.Dispose();
								}
								catch
								{
								}

								// Restores the radio selection and summary view to the manager's
								// state, undoing any selection made while the load was in
								// progress.
								if(!bSuccessfullyLoaded)
								{
										// Need to restore view back to previous good setting.
										LoadPreviousGoodRadioButtonSettings();
								}
						}
						catch(Exception ex)
						{
								WindowsEvent.Log(ex);
						}
				}

				private void m_LoadSSPButton_Click(object sender, EventArgs e)
				{
						// While the UI is locked, the click is silently ignored.
						if(!UILockState.IsUILocked())
						{
								LoadSSP();
						}
				}

				/// <summary>
				/// When the UI is locked, edits are undone and the dialog closes without
				/// committing. Otherwise, if any tracked control was changed, the range is
				/// validated and everything is committed in order. If nothing changed, the dialog
				/// just closes.
				/// </summary>
				private void m_OKButton_Click(object sender, EventArgs e)
				{
						if(UILockState.IsUILocked())
						{
								// If we got another message here it is because the system was procedural locked 
								MessageForm.ShowDialog(UILockState.GetLockMessage(), MessageBoxButtons.OK, false, FormStartPosition.CenterScreen);

								// Restore settings.
								Helpers.UndoModifictation_ForChildren(Controls);
								// OK is disabled and the radios are restored before closing, so
								// nothing from this session carries over.
								m_OKButton.Enabled							= false;
								LoadPreviousGoodRadioButtonSettings();

								Close();

								try
								{
										this.Dispose();
								}
								catch
								{
								}
						}
						else
						{
								// Only these UserModified flags decide whether anything is
								// committed. Profile loads and the calculator tools set a flag for
								// exactly this reason.
								if(m_PressureToDepthLatitudeDecimalDegrees.UserModified
										 || m_SoundSpeedSensorRadioButton.UserModified
										 || m_MeanSoundSpeed.UserModified
										 || m_SurfaceSoundSpeed.UserModified
										 || m_MaximumRange.UserModified
										 || m_DefaultSoundSpeedRadioButton.UserModified
										 || m_SoundSpeedProfileRadioButton.UserModified
										 || m_AutoLatitudeFromGPSCheckBox.UserModified
										 || m_AtmosphericPressureBox.UserModified)
								{
										double MaxRange							= ProductSettings.GetMaximumOperatingRangePossible();  // Checking user input
										// When the range is over the limit, the dialog stays open
										// and nothing is committed. For example, with a limit of
										// 2000 the message reads 2000 Meters and, since 2000 ×
										// 3.28083 = 6561.66 rounded up, 6562 US survey feet.
										if(m_MaximumRange.Range > MaxRange)
										{
												MessageForm.ShowDialog("Your operating range is limited to "
																							+ MaxRange + " Meters (" + Math.Ceiling((MaxRange)* 3.28083) + " US survey feet.)",
																							MessageBoxButtons.OK, false, FormStartPosition.CenterScreen);
										}
										else
										{
												// Tidy up loose ends.
												if(m_MeanSoundSpeed.Speed < m_MeanSoundSpeed.MinValue)
												{
														m_MeanSoundSpeed.Speed			= m_MeanSoundSpeed.MinValue;
												}
												else if(m_MeanSoundSpeed.Speed > m_MeanSoundSpeed.MaxValue)
												{
														m_MeanSoundSpeed.Speed			= m_MeanSoundSpeed.MaxValue;
												}

												if(m_SurfaceSoundSpeed.Speed < m_SurfaceSoundSpeed.MinValue)
												{
														m_SurfaceSoundSpeed.Speed		= m_SurfaceSoundSpeed.MinValue;
												}
												else if(m_SurfaceSoundSpeed.Speed > m_SurfaceSoundSpeed.MaxValue)
												{
														m_SurfaceSoundSpeed.Speed		= m_SurfaceSoundSpeed.MaxValue;
												}

												if(m_MaximumRange.Range < m_MaximumRange.Box.MinValue)
												{
														m_MaximumRange.Range			= m_MaximumRange.Box.MinValue;
												}

												// Every entry is logged before the matching
												// assignment below, so the old value is still the
												// manager's. Moving the assignments first would log
												// each new value as its own old value.
												UserTransactionLog.LogUserTransaction("Change Environmental", "MeanSoundSpeed",
																															m_EnvironmentalManagerInterface.MeanSoundSpeed.ToString(), m_MeanSoundSpeed.Speed.ToString());

												UserTransactionLog.LogUserTransaction("Change Environmental", "SurfaceSoundSpeed",
																															m_EnvironmentalManagerInterface.SurfaceSoundSpeed.ToString(), m_SurfaceSoundSpeed.Speed.ToString());

												// Both the manager's profile and the working profile
												// must be non-null here, because their FileName
												// values are read.
												UserTransactionLog.LogUserTransaction("Change Environmental", "SoundSpeedProfile",
																															m_EnvironmentalManagerInterface.SoundSpeedProfile.FileName, m_SoundSpeedProfile.FileName);

												UserTransactionLog.LogUserTransaction("Change Environmental", "SoundSpeedMethod",
																															m_EnvironmentalManagerInterface.SoundSpeedMethod.ToString(), m_SoundSpeedMethod.ToString());

												// The cast to uint drops the fractional part, so
												// 1500.7 is logged as 1500. The same truncated value
												// is committed and sent to the beacons.
												UserTransactionLog.LogUserTransaction("Change Environmental", "MaximumRange",
																															m_EnvironmentalManagerInterface.MaximumRange.ToString(), ((uint)m_MaximumRange.Range).ToString());

												UserTransactionLog.LogUserTransaction("Change Environmental", "Latitude",
																															m_EnvironmentalManagerInterface.AutoLatitude.ToString(), m_PressureToDepthLatitudeDecimalDegrees.Value.ToString());

												UserTransactionLog.LogUserTransaction("Change Environmental", "Longitude",
																															m_EnvironmentalManagerInterface.AutoLongitude.ToString(), m_AutoLongitude.ToString());

											UserTransactionLog.LogUserTransaction("Change Environmental", "pressure",
																														  m_EnvironmentalManagerInterface.AtmosphericPressure.ToString(), m_AtmosphericPressureBox.Pressure.ToString());

												m_EnvironmentalManagerInterface.MeanSoundSpeed	= m_MeanSoundSpeed.Speed;

												// We know if the user has changed the sound speed manually and record it
												// Compare the given SetSpeed with the original sound speed, but avoid the rounding issue...
												if(Math.Abs(m_EnvironmentalManagerInterface.MeanSoundSpeed - m_EnvironmentalManagerInterface.MeanComputedSoundSpeed) < 0.0001)
														m_EnvironmentalManagerInterface.ComputedMeanSoundSpeed = true;
												else
														m_EnvironmentalManagerInterface.ComputedMeanSoundSpeed = false;

												m_EnvironmentalManagerInterface.SurfaceSoundSpeed = m_SurfaceSoundSpeed.Speed;
												// We know if the user has changed the sound speed manually and record it
												// Compare the given SetSpeed with the original sound speed, but avoid the rounding issue...
												if(Math.Abs(m_EnvironmentalManagerInterface.SurfaceSoundSpeed - m_EnvironmentalManagerInterface.SurfaceComputedSoundSpeed) < 0.0001)
														m_EnvironmentalManagerInterface.ComputedSurfaceSoundSpeed = true;
												else
														m_EnvironmentalManagerInterface.ComputedSurfaceSoundSpeed = false;

												m_EnvironmentalManagerInterface.SoundSpeedProfile	= m_SoundSpeedProfile;
												m_EnvironmentalManagerInterface.SoundSpeedMethod		= m_SoundSpeedMethod;

												// This must be assigned before the power and gain
												// step at the end, which reads MaximumRange back
												// from the manager.
												m_EnvironmentalManagerInterface.MaximumRange			= (uint)m_MaximumRange.Range;

												// Made to be done in this order because the way the method works
												// data type decisions are made in the Environmental Manager using the Latitude
												// and the GPS.

												// Update Operating Range of Beacons to match Environmental Maximum 
												IEnumerable<IDevice> devices = m_iDeviceProvider.GetDevicesByType(typeof(Ixmebex.UID.BeaconDeviceUID));
												foreach(IDevice beacon in devices)
												{
													BeaconProperties bp = ((IBeacon)beacon).GetCurrentSettings();
												    bp.OperatingRangeMetres = (uint)m_MaximumRange.Range;
												    beacon.SetProperties(bp);
												}

												m_EnvironmentalManagerInterface.AtmosphericPressure	= m_AtmosphericPressureBox.Pressure;

												double defaultLatitude = 60;
												double pressureToDepthLatitude = 0.0;

												// A blank latitude box falls back to 60, the same
												// value the constructor puts in the box.
												if(double.IsNaN(m_PressureToDepthLatitudeDecimalDegrees.Value))
												{
														m_EnvironmentalManagerInterface.AutoLatitude = defaultLatitude;
												}
												else
												{
														m_EnvironmentalManagerInterface.AutoLatitude		= m_PressureToDepthLatitudeDecimalDegrees.Value;
												}

												double lat = m_EnvironmentalManagerInterface.AutoLatitude;
												double lon = double.NaN;
												if(!double.IsNaN(m_AutoLongitude))
												{
													lon = m_AutoLongitude;
												}
												else
												{
													lon = pressureToDepthLatitude;
												}
												m_EnvironmentalManagerInterface.SetAutoSoundSpeedLatLong(lat, lon);

												// Make sure this is put into the Beacons ASAP
												if(bool.Parse(_ApplicationSettings.GetSettingsData("DeviceManager", "OperatingRangePowerAndGain")))
												{
														m_iDeviceProvider.GetAcousticConfigurationEngine().SetTransceiverPowerAndGainFromOperatingRange(m_EnvironmentalManagerInterface.MaximumRange);
												}

												// The flags are reset before closing, so a form that
												// is reused does not start in a modified state.
												m_OKButton.Enabled								= false;
												m_bModified										= false;

												Close();

												try
												{
														this.Dispose();
												}
												catch
												{
												}
										}
								}
								else
								{
										m_OKButton.Enabled								= false;
										m_bModified										= false;

										Close();

										try
										{
												this.Dispose();
										}
										catch
										{
										}
								}
						}
				}
				private void m_CancelButton_Click(object sender, EventArgs e)
				{
						// Nothing is written to the manager here, so the working copies are
						// discarded.
						Close();

						try
						{
								this.Dispose();
						}
						catch
						{
						}
				}

				/// <summary>
				/// Keeps the load and estimate buttons enabled only while Sound Speed Profile is
				/// selected, and returns whether it is.
				/// </summary>
				private bool CheckIfSSPSelected()
				{
						bool selectedSSPresult = false;

						if(m_SoundSpeedProfileRadioButton.Checked)
						{
								selectedSSPresult = true;
								m_LoadSSPButton.Enabled = true;
								m_GetProfileFromPositionButton.Enabled = true;
						}
						else
						{
								m_LoadSSPButton.Enabled = false;
								m_GetProfileFromPositionButton.Enabled = false;
						}

						return selectedSSPresult;
				}

				/// <summary>
				/// Wired to focus events on both speed boxes. Editing a fixed value therefore
				/// always selects the Fixed Values method.
				/// </summary>
				private void DefaultSoundSpeed_MouseEnter(object sender, EventArgs e)
				{
						m_DefaultSoundSpeedRadioButton.Checked = true;
				}

				/// <summary>
				/// Removes the focus handlers and every manager subscription. Each one is rebuilt
				/// as a new delegate over the same method, which .NET treats as equal when removing
				/// it.
				/// </summary>
				private void EnvironmentalMainForm_FormClosing(object sender, FormClosingEventArgs e)
				{
						// Avoid annoying notifications from the unsubscribed UI
						m_MeanSoundSpeed.SpeedBoxFocusEvent -=DefaultSoundSpeed_MouseEnter;
						m_SurfaceSoundSpeed.SpeedBoxFocusEvent -= DefaultSoundSpeed_MouseEnter;

						if(null != m_EnvironmentalManagerInterface)
						{
								m_EnvironmentalManagerInterface.UnSubscribeTo_MaximumRangeChanged(new BaseSuperDelegate(NotifyMaximumRangeChanged));
								m_EnvironmentalManagerInterface.UnSubscribeTo_SurfaceSoundSpeedChanged(new BaseSuperDelegate(NotifySurfaceSoundSpeedChanged));
								m_EnvironmentalManagerInterface.UnSubscribeTo_MeanSoundSpeedChanged(new BaseSuperDelegate(NotifyMeanSoundSpeedChanged));
								m_EnvironmentalManagerInterface.UnSubscribeTo_SoundSpeedMethodChanged(new BaseSuperDelegate(NotifySoundSpeedMethodChanged));
								m_EnvironmentalManagerInterface.UnSubscribeTo_SSProfileChanged(new BaseSuperDelegate(NotifySoundSpeedProfileChanged));
								m_EnvironmentalManagerInterface.UnSubscribeTo_LatitudeChanged(new BaseSuperDelegate(NotifyPressureDepthLatitudeChanged));
								m_EnvironmentalManagerInterface.UnSubscribeTo_GpsAvailabilityChanged(new BaseSuperDelegate(NotifyGpsAvailabilityChanged));
						}
				}

				/// <summary>
				/// Runs on the UI thread through the same BeginInvoke pattern as the other
				/// handlers. It skips arguments that are not GPS availability events.
				/// </summary>
				private void NotifyGpsAvailabilityChanged(object sender, IList<EventArgs> eaList)
				{
						if(Ixmebex.Helpers.FormHelper.InvokeRequired(this))
						{
								Ixmebex.Helpers.FormHelper.BeginInvoke(this, new BaseSuperDelegate(NotifyGpsAvailabilityChanged), sender, eaList);
						}
						else
						{
								foreach (EventArgs ea in eaList)
								{
										GpsAvailabilityChangedEventArgs gpsStatus = ea as GpsAvailabilityChangedEventArgs;
										if (gpsStatus != null)
										{
												UpdateGpsAvailabilityLabels(gpsStatus.IsAGpsAvailable);
										}
								}
						}
				}

				/// <summary>
				/// Drives two separate indicators. The pressure-to-depth label is touched only
				/// while Use GNSS is checked. The estimate error label and button follow
				/// availability and the profile selection. For example, with no GPS, Use GNSS
				/// checked and Sound Speed Profile selected, both labels show in red and Estimated
				/// Profile is disabled.
				/// </summary>
				private void UpdateGpsAvailabilityLabels(bool isAGpsAvailable)
				{
						if (m_AutoLatitudeFromGPSCheckBox.Checked)
						{
								if (isAGpsAvailable)
								{
										PressureDepthGPSErrorMessageLabel.Visible = false;
								}
								else
								{
										PressureDepthGPSErrorMessageLabel.Visible = true;
										PressureDepthGPSErrorMessageLabel.ForeColor = Color.Red;
								}
						}

						if (isAGpsAvailable)
						{
								m_AutoSoundSpeedGpsErrorLabel.Visible = false;
								if (m_SoundSpeedProfileRadioButton.Checked)
								{
										m_GetProfileFromPositionButton.Enabled = true;
								}
						}
						else
						{
								if (m_SoundSpeedProfileRadioButton.Checked)
								{
										m_AutoSoundSpeedGpsErrorLabel.Visible = true;
										m_AutoSoundSpeedGpsErrorLabel.ForeColor = Color.Red;
										m_GetProfileFromPositionButton.Enabled = false;
								}
								else
								{
										m_AutoSoundSpeedGpsErrorLabel.Visible = false;
										m_GetProfileFromPositionButton.Enabled = false;
								}
						}


				}

				private void EnvironmentalMainForm_Load(object sender, EventArgs e)
				{
						try
						{
								m_AtmosphericPressureBox.Pressure			= m_EnvironmentalManagerInterface.AtmosphericPressure;
								// Bar is shown with 2 decimal places and any other unit with 3.
								m_AtmosphericPressureBox.DecimalPlaces		= (m_AtmosphericPressureBox.UnitValue == UnitValue.bar) ? (uint)2 : (uint)3;

								m_LoadSSPButton.Visible						= true;
                                m_GetProfileFromPositionButton.Visible		= true;
                                
								// initialised in the position as on when entering the setup window
								m_AutoLatitudeFromGPSCheckBox.Checked		= m_EnvironmentalManagerInterface.AutoLatLong;

								// Ensure the Environmental Manager is using the latest setting for this window.
								m_EnvironmentalManagerInterface.AutoLatLong = m_AutoLatitudeFromGPSCheckBox.Checked;
						}
						catch(Exception ex)
						{
								WindowsEvent.Log(ex);
						}
				}

				/// <summary>
				/// Attached to the radio buttons' MouseDown. It only shows the lock message and
				/// does not stop the click.
				/// </summary>
				private void OnMouseDown(object sender, MouseEventArgs e)
				{
						if(UILockState.IsUILocked())
						{
								MessageForm.ShowDialog(UILockState.GetLockMessage(), MessageBoxButtons.OK, false, FormStartPosition.CenterScreen);
						}
				}

				/// <summary>
				/// While Use GNSS is checked, the latitude box is disabled and the error label
				/// reflects whether a usable position device exists. Unchecking hides the label and
				/// re-enables manual entry.
				/// </summary>
				private void m_LatitudeFromGPSCheckBox_CheckedChanged(object sender, EventArgs e)
				{
						IDevice	positionDevice = getFirstAvailableGPSWithGoodCapabilityStatus();
						if (this.m_AutoLatitudeFromGPSCheckBox.Checked)
						{
								this.m_PressureToDepthLatitudeDecimalDegrees.Enabled = false;

								if (positionDevice != null)
								{
										UpdateGpsAvailabilityLabels(true);
								}
								else
								{
										UpdateGpsAvailabilityLabels(false);
								}
						}
						else
						{
								this.PressureDepthGPSErrorMessageLabel.Visible = false;
								this.m_PressureToDepthLatitudeDecimalDegrees.Enabled = true;
						}
				}
				/// <summary>
				/// Returns the first position device that has at least one capability marked
				/// GoodForUse, or null when there is no provider or no such device. For example, if
				/// device A has every capability degraded and device B has one capability good, B
				/// is returned.
				/// </summary>
				private IDevice getFirstAvailableGPSWithGoodCapabilityStatus()
				{
						IDevice position = null;
						if (m_iDeviceProvider != null)
						{
								IEnumerable<IDevice> devices = m_iDeviceProvider.GetDevicesByType(typeof(PositionDeviceUID));
								foreach (IDevice oDevice in devices)
								{
										Dictionary<DeviceCapability, DeviceCapabilityStatus> ss = oDevice.GetDeviceOperationalStatus();
										foreach (KeyValuePair<DeviceCapability, DeviceCapabilityStatus> dcs in ss)
										{
												// A single good capability is enough to qualify the
												// device; its other capabilities are not checked.
												if (dcs.Value.CurrentStatus == CapabilityStatus.Good)
												{
														position = oDevice;
														break;
												}
										}
										if (position != null)
												break;
								}
						}
						return position;
				}
				private void m_DefaultSoundSpeedRadioButton_CheckedChanged(object sender, EventArgs e)
				{
						// Only the redundancy master reacts to these selection changes. On any
						// other instance the radio buttons change without affecting the method or
						// the controls.
						if (Redundancy.IsMaster)
						{
								// When no button is left selected, the selection is rebuilt from
								// the manager instead of leaving the group empty.
								if (AreNoRadioButtonsChecked())
								{
										LoadPreviousGoodRadioButtonSettings();
								}
								else
								{
										// CheckedChanged fires on both check and uncheck, so this
										// branch also locks the speed boxes and calculators
										// whenever Fixed Values loses its selection.
										if (this.m_DefaultSoundSpeedRadioButton.Checked)
										{
												this.m_SoundSpeedMethod = Ixmebex.Environmental.SoundSpeedMethod.FixedMethod;
												this.m_MeanSoundSpeed.ReadOnly = false;
												this.m_SurfaceSoundSpeed.ReadOnly = false;
												this.m_AutoSoundSpeedGpsErrorLabel.Visible = false;
												this.m_CalculateMeanSoundSpeedButton.Image = ImageProvider.GetCalculatorImage();
												this.m_CalculateMeanSoundSpeedButton.Enabled = true;
												this.m_CalculateTransceiverSoundSpeedButton.Image = ImageProvider.GetCalculatorImage();
												this.m_CalculateTransceiverSoundSpeedButton.Enabled = true;
												this.m_AutoSoundSpeedGpsErrorLabel.Visible = false;
										}
										else
										{
												this.m_MeanSoundSpeed.ReadOnly = true;
												this.m_SurfaceSoundSpeed.ReadOnly = true;
												this.m_CalculateMeanSoundSpeedButton.Image = ImageProvider.GetCalculatorDisabledImage();
												this.m_CalculateMeanSoundSpeedButton.Enabled = false;
												this.m_CalculateTransceiverSoundSpeedButton.Image = ImageProvider.GetCalculatorDisabledImage();
												this.m_CalculateTransceiverSoundSpeedButton.Enabled = false;
										}
								}
						}
				}

				/// <summary>
				/// Returns true only when all three method buttons are off. The radio handlers
				/// treat that as a signal to restore the selection from the manager.
				/// </summary>
				private bool AreNoRadioButtonsChecked()
				{
						// Empty Placeholder, e.g. if profile selected, but no profile available
						bool res = true;

						if (m_DefaultSoundSpeedRadioButton.Checked)
						{
								// Not empty, it has been selected
								res = false;
						}
						else if (m_SoundSpeedProfileRadioButton.Checked)
						{
								// Not empty, it has been selected
								res = false;
						}
						else if (m_SoundSpeedSensorRadioButton.Checked)
						{
								// Not empty, it has been selected
								res = false;
						}


						return res;
				}

				/// <summary>
				/// The method becomes profile-based even when there is no device provider. The
				/// speed boxes are locked and the position-based refresh runs only when a provider
				/// exists.
				/// </summary>
				private void ApplyUseOfCurrentPositionForSSP()
				{
						// This is the important bit
						m_SoundSpeedMethod							= SoundSpeedMethod.SoundSpeedProfileMethod;

						if(m_iDeviceProvider != null)
						{
								// Update the UI
								m_MeanSoundSpeed.ReadOnly				= true;
								m_SurfaceSoundSpeed.ReadOnly			= true;

								RefreshSSPUsingCurrentPosition();
						}
				}
				private void m_SoundSpeedProfileRadioButton_CheckedChanged(object sender, EventArgs e)
				{
						if (Redundancy.IsMaster)
						{
								if (AreNoRadioButtonsChecked())
								{
										LoadPreviousGoodRadioButtonSettings();
								}
								else
								{
										// CheckIfSSPSelected also disables the load and estimate
										// buttons when the profile radio is being unchecked.
										if (CheckIfSSPSelected())
										{
												m_SoundSpeedMethod = SoundSpeedMethod.SoundSpeedProfileMethod;
										}
								}

								if (m_SoundSpeedProfileRadioButton.Checked)
								{
										IDevice positionDevice = getFirstAvailableGPSWithGoodCapabilityStatus();
										if (positionDevice != null)
										{
												UpdateGpsAvailabilityLabels(true);
										}
										else
										{
												UpdateGpsAvailabilityLabels(false);
										}
								}
								else
								{
										// Passing false hides the estimate error label and
										// disables the estimate button, because the profile method
										// is no longer selected.
										UpdateGpsAvailabilityLabels(false);
								}
						}
				}
				private void m_SoundSpeedSensorRadioButton_CheckedChanged(object sender, EventArgs e)
				{
						if (Redundancy.IsMaster)
						{
								// Placeholder: no "empty" radiobuttons
								if (AreNoRadioButtonsChecked())
								{
										LoadPreviousGoodRadioButtonSettings();
								}
								else
								{
										if (this.m_SoundSpeedSensorRadioButton.Checked)
										{
												if (this.m_iDeviceProvider != null)
												{
														List<IDevice> soundSpeedDevices = this.m_iDeviceProvider.GetDevicesByType(typeof(SoundSpeedDeviceUID));
														// Only an empty, non-null device list is refused.
														// Then a message is shown and whichever other button
														// was checked is re-selected. The method becomes
														// SoundSpeedSensors only when at least one device
														// exists, and a null list leaves it unchanged.
														if ((soundSpeedDevices != null) && (soundSpeedDevices.Count == 0))
														{
																StandardRadioButton oRadioButtonToRestore = null;

																if (this.m_DefaultSoundSpeedRadioButton.Checked)
																{
																		oRadioButtonToRestore = this.m_DefaultSoundSpeedRadioButton;
																}
																else if (this.m_SoundSpeedProfileRadioButton.Checked)
																{
																		oRadioButtonToRestore = this.m_SoundSpeedProfileRadioButton;
																}

																MessageForm.ShowDialog("No sound speed sensors available.", System.Windows.Forms.MessageBoxButtons.OK, false, FormStartPosition.CenterScreen);
																// Restore the previous radio button.
																if (oRadioButtonToRestore != null)
																{
																		oRadioButtonToRestore.Checked = true;
																}
														}
														else
														{
																this.m_SoundSpeedMethod = SoundSpeedMethod.SoundSpeedSensors;
														}
												}
										}
								}
						}
				}

				private void m_GetProfileFromPositionButton_Click(object sender, EventArgs e)
				{
						// The working profile must be non-null here. The user is asked before a
						// present profile is overwritten, and answering No changes nothing.
						if(m_SoundSpeedProfile.IsPresent)
						{
								if(DialogResult.Yes == MessageForm.ShowDialog("Getting a new sound speed profile will overwrite the already loaded sound speed profile. Would you like to continue?",
																											MessageBoxButtons.YesNo, false, FormStartPosition.CenterScreen))
								{
										ApplyUseOfCurrentPositionForSSP();
								}
						}
						else
						{
								ApplyUseOfCurrentPositionForSSP();
						}
				}

				/// <summary>
				/// Asks the manager for a profile for the current position. When one is returned,
				/// it goes through the same reduction dialog as a file load and is adopted. Unlike
				/// LoadSSP, there is no demonstration-name check, and cancelling leaves the
				/// previous state untouched without a restore.
				/// </summary>
				private void RefreshSSPUsingCurrentPosition()
				{
						ISoundSpeedProfile iSSP = m_EnvironmentalManagerInterface.LoadSspFromWoA();
						if(null == iSSP)
						{
								MessageForm.ShowDialog("Unable to obtain sound speed profile from this location. This may be due to proximity to land.",
															  MessageBoxButtons.OK, false, FormStartPosition.CenterScreen);
						}
						else // We have a profile.
						{
								// Need to reduce.
								SSPReductionForm		oSSPReductionForm = new SSPReductionForm();
								oSSPReductionForm.RawSoundSpeedProfile = iSSP;

								if(DialogResult.OK == oSSPReductionForm.ShowDialog())
								{
										// We only use the reduced profile.
										m_SoundSpeedProfile				= oSSPReductionForm.ReducedSoundSpeedProfile;
										m_SoundSpeedMethod				= SoundSpeedMethod.SoundSpeedProfileMethod;
										m_bModified						= true;

										m_OKButton.Enabled				= true;

										// Changes the radio buttons to report changes within the UI
										m_SoundSpeedProfileRadioButton.Checked	 = true;
										// UserModified is set so that OK's UserModified test
										// commits the new profile.
										m_SoundSpeedProfileRadioButton.UserModified = true;

										UpdateSummaryView();
								}

								try
								{
										oSSPReductionForm.Dispose();
								}
								catch
								{
								}
						}
				}

				private void m_CalculateMeanSoundSpeedButton_Click_1(object sender, System.EventArgs e)
				{
						// Shows the calculator and, if it returns a number, puts it in the mean
						// box. The speed and its depth, salinity and temperature go straight to
						// the manager, so they stay even if the dialog is cancelled. The stored
						// computed speed is what OK later compares against to decide
						// ComputedMeanSoundSpeed.
						SoundSpeedCalculatorTool SsCalculatorTool = new SoundSpeedCalculatorTool(m_EnvironmentalManagerInterface, UserTransactionLog);
						if (SsCalculatorTool.ShowDialog() == DialogResult.OK)
						{
								if (!double.IsNaN(SsCalculatorTool.SoundSpeed))
								{
										m_MeanSoundSpeed.Speed = SsCalculatorTool.SoundSpeed;
										m_MeanSoundSpeed.UserModified = true;
										m_EnvironmentalManagerInterface.MeanComputedSoundSpeed = SsCalculatorTool.SoundSpeed;
										m_EnvironmentalManagerInterface.MeanSoundSpeedDepth = SsCalculatorTool.Depth;
										m_EnvironmentalManagerInterface.MeanSoundSpeedSalinity = SsCalculatorTool.Salinity;
										m_EnvironmentalManagerInterface.MeanSoundSpeedTemperature = SsCalculatorTool.Temperature;
										m_OKButton.Enabled = true;
								}
						}
						SsCalculatorTool.Dispose();
				}

				private void m_CalculateTransceiverSoundSpeedButton_Click(object sender, EventArgs e)
				{
						// Works like the mean calculator, but for the transceiver speed box and
						// the manager's surface fields, which OK uses to decide
						// ComputedSurfaceSoundSpeed.
						SoundSpeedCalculatorTool SsCalculatorTool = new SoundSpeedCalculatorTool(m_EnvironmentalManagerInterface, UserTransactionLog);
						if (SsCalculatorTool.ShowDialog() == DialogResult.OK)
						{
								if (!double.IsNaN(SsCalculatorTool.SoundSpeed))
								{
										m_SurfaceSoundSpeed.Speed = SsCalculatorTool.SoundSpeed;
										m_SurfaceSoundSpeed.UserModified = true;
										m_EnvironmentalManagerInterface.SurfaceComputedSoundSpeed = SsCalculatorTool.SoundSpeed;
										m_EnvironmentalManagerInterface.SurfaceSoundSpeedDepth = SsCalculatorTool.Depth;
										m_EnvironmentalManagerInterface.SurfaceSoundSpeedSalinity = SsCalculatorTool.Salinity;
										m_EnvironmentalManagerInterface.SurfaceSoundSpeedTemperature = SsCalculatorTool.Temperature;
										m_OKButton.Enabled = true;
								}
						}
						SsCalculatorTool.Dispose();
				}
		}
}
