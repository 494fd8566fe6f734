namespace Ixmebex.UIControls
{
	public class GraphContainerWithSlider : System.Windows.Forms.UserControl
	{
		private IUISubscriptionProxy m_IUISubscriptionProxy = null;

		private System.ComponentModel.IContainer components = null;

		private StandardTextBox m_TimeSpanTextBox;
		private TimeSlider m_TimeSlider;
		private GraphContainer m_GraphContainer;
		private System.Windows.Forms.Label label1;

		[System.ComponentModel.Browsable(false)]
		public Graph this[Ixmebex.UID.DataObjectUID uid]
		{
			get
			{
				Graph graph = null;
				if (m_GraphContainer != null)
				{
					for (int i = 0; i < m_GraphContainer.Controls.Count; i++)
					{
						Graph childGraph = m_GraphContainer.Controls[i] as Graph;
						if (childGraph.UID == uid)
						{
							graph = childGraph;
							break;
						}
					}
				}
				return graph;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public Ixmebex.UID.DataObjectUID ActiveGraphUID
		{
			get
			{
				if (m_GraphContainer != null)
				{
					if (m_GraphContainer.Controls.Count > 0)
					{
						return (m_GraphContainer.Controls[0] as Graph).UID;
					}
				}
				return null;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public Graph ActiveGraph
		{
			get
			{
				if (m_GraphContainer != null)
				{
					if (m_GraphContainer.Controls.Count > 0)
					{
						return m_GraphContainer.Controls[0] as Graph;
					}
				}
				return null;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public System.Windows.Forms.Control.ControlCollection GraphCollection
		{
			get
			{
				if (m_GraphContainer != null)
				{
					return m_GraphContainer.Controls;
				}
				else
					return null;
			}
		}

		// ---------------------------------------------
		public GraphContainerWithSlider()
		{
			InitializeComponent();
			m_TimeSlider.SliderMoved += new TimeSlider.TimeSliderMove(m_TimeSlider_SliderMoved);
		}

		// ---------------------------------------------
		private void m_TimeSlider_SliderMoved(object sender, TimeSliderEventArgs e)
		{
			// if we have a mouse wheel delta, adjust the slider position
			// and set e.SliderPosition to the updated position

			if (e.WheelDeltaValid)
			{
				double dOldSliderPosition = m_TimeSlider.SliderPosition;
				double dDeltaScalingFactor = 0.02;
				double dSliderDelta = e.WheelDelta * (dDeltaScalingFactor / 120.0);
				m_TimeSlider.SliderPosition = dOldSliderPosition + dSliderDelta;
				e.SliderPosition = m_TimeSlider.SliderPosition;
			}

			if (e.SliderPosition < 0.0)
			{
				this.m_TimeSpanTextBox.ForeColor = System.Drawing.Color.SteelBlue;
				return;
			}
			else
			{
				this.m_TimeSpanTextBox.ForeColor = System.Drawing.Color.DodgerBlue;
			}

			double dTimeSpanSeconds = Graph.GetNearestIntervalInfo(Graph.ConvertNormalizedSliderPositionToTimeSpanSeconds(e.SliderPosition)).TimeSpanSeconds;

			if (dTimeSpanSeconds > 0)
			{
				double dNormalizedSliderPosition = Graph.ConvertTimeSpanSecondsToNormalizedSliderPosition(dTimeSpanSeconds);
				m_TimeSpanTextBox.Text = Graph.GetTimeSpanString(dTimeSpanSeconds);

				SetXAxisTimeSpanSeconds(dTimeSpanSeconds);
			}
		}

		// ---------------------------------------------
		public void Subscribe(IUISubscriptionProxy iSP)
		{
			m_IUISubscriptionProxy = iSP;

			for (int iIndex = 0; iIndex < m_GraphContainer.Controls.Count; iIndex++)
				(m_GraphContainer.Controls[iIndex] as Graph).Subscribe(m_IUISubscriptionProxy);
		}

		// ---------------------------------------------
		public void UnSubscribe()
		{
			for (int iIndex = 0; iIndex < m_GraphContainer.Controls.Count; iIndex++)
				(m_GraphContainer.Controls[iIndex] as Graph).UnSubscribe();
		}

		// -----------------------------------------------
		public void SaveXML(ref System.Xml.XmlDocument doc, ref System.Xml.XmlElement formElement)
		{
			if (formElement == null)
				return;

			System.Xml.XmlElement viewPortElement = doc.CreateElement("GraphContainerWithSlider");
			formElement.AppendChild(viewPortElement);

			Ixmebex.UID.BaseUID.SaveUIDToXML(ref doc, ref viewPortElement, "ActiveGraphUID", ActiveGraphUID);

			// the slider position
			System.Xml.XmlElement timeSpanElement = doc.CreateElement("TimeSlider");
			viewPortElement.AppendChild(timeSpanElement);
			Ixmebex.Helpers.XMLHelper.SaveAttribute(ref doc, ref timeSpanElement, "Span", m_TimeSlider.SliderPosition);
			Ixmebex.Helpers.XMLHelper.SaveAttribute(ref doc, ref timeSpanElement, "BoxValue", m_TimeSpanTextBox.Text);

			System.Xml.XmlElement graphsElement = doc.CreateElement("Graphs");
			viewPortElement.AppendChild(graphsElement);
			foreach (var a in m_GraphContainer.Controls)
			{
				System.Xml.XmlElement graphElement = doc.CreateElement("Graph");
				graphsElement.AppendChild(graphElement);
				(a as Graph).SaveXML(ref doc, ref graphElement);
			}
		}

		// -----------------------------------------------
		public void LoadXML(System.Xml.XmlElement formElement)
		{
			// 'formElement' is the FormXMLHelper.FormElement XML node of this containing form.
			if (formElement == null)
				return;

			// select the GraphContainerWithSlider element that is part of this form
			System.Xml.XmlElement graphContainerWithSliderElement = formElement.SelectSingleNode("GraphContainerWithSlider") as System.Xml.XmlElement;

			Ixmebex.UID.DataObjectUID activeUID = Ixmebex.UID.BaseUID.LoadUIDFromXML(graphContainerWithSliderElement, "ActiveGraphUID") as Ixmebex.UID.DataObjectUID;

			// the slider position
			System.Xml.XmlElement timeSpanElement = graphContainerWithSliderElement.SelectSingleNode("TimeSlider") as System.Xml.XmlElement;

			// the graphs
			System.Xml.XmlElement graphsElement = graphContainerWithSliderElement.SelectSingleNode("Graphs") as System.Xml.XmlElement;
			foreach (System.Xml.XmlElement i in graphsElement.ChildNodes)
			{
				if (i.Name == "Graph")
				{
					Graph g = this.CreateEmptyGraph();
					g.LoadXML(i);
				}
			}

			ActivateGraph(activeUID);

			// restore properties after we have all the graphs in
			m_TimeSlider.SliderPosition = Ixmebex.Helpers.XMLHelper.LoadAttribute(timeSpanElement, "Span", 0.16687737041719342); // = 1M, default
			m_TimeSpanTextBox.Text = Ixmebex.Helpers.XMLHelper.LoadAttribute(timeSpanElement, "BoxValue", "1 Min");
		}

		// ---------------------------------------------
		public void SetXAxisTimeSpanSeconds(double dTimeSpanSeconds)
		{
			foreach (var a in m_GraphContainer.Controls)
			{
				Graph graph = a as Graph;
				if (graph.IsTimeSeries)
				{
					graph.SetXAxisTimeSpanSeconds(dTimeSpanSeconds);
				}
			}
		}
		// ---------------------------------------------
		public void SetXAxisTimeMin(double dDays)
		{
			foreach (var a in m_GraphContainer.Controls)
			{
				Graph graph = a as Graph;
				if (graph.IsTimeSeries)
				{
					graph.SetXAxisTimeMin(dDays);
				}
			}
		}


		// ---------------------------------------------
		public Ixmebex.UID.DataObjectUID CreateGraph(Ixmebex.UID.DataObjectUID newUID, GraphType graphType, string graphName, int ringBufferSize)
		{
			Ixmebex.UID.DataObjectUID graphUID = null;

			switch (graphType)
			{
				case GraphType.StackedTimeSeries:
					graphUID = AddTimeGraph(newUID, graphName, ringBufferSize);
					break;

				case GraphType.SideBySideTimeSeries:
				case GraphType.XYScatter:
					System.Windows.Forms.MessageBox.Show("SideBySide and XYScatter not yet implemented");
					break;
			}

			return graphUID;
		}

		// ---------------------------------------------
		public void RemoveGraph(Ixmebex.UID.DataObjectUID uid)
		{
			for (int i = 0; i < m_GraphContainer.Controls.Count; i++)
			{
				Graph graph = m_GraphContainer.Controls[i] as Graph;
				if (graph.UID == uid)
				{
					graph.UnSubscribe();
					m_GraphContainer.Controls.RemoveAt(i);
					graph.Dispose();
					break;
				}
			}
		}

		// ---------------------------------------------
		public Graph ActivateGraph(Ixmebex.UID.DataObjectUID uid)
		{
			for (int i = 0; i < m_GraphContainer.Controls.Count; i++)
			{
				Graph graph = m_GraphContainer.Controls[i] as Graph;
				if (graph.UID == uid)
				{
					graph.BringToFront();
					return graph;
				}
			}
			return null;
		}

		// ---------------------------------------------
		public override object InitializeLifetimeService()
		{
			return null;
		}

		// ---------------------------------------------
		private Graph CreateEmptyGraph()
		{
			Graph graph = new Graph();

			graph.Dock = System.Windows.Forms.DockStyle.Fill;
			m_GraphContainer.Controls.Add(graph);
			graph.BringToFront();

			return graph;
		}

		// ---------------------------------------------
		private Ixmebex.UID.DataObjectUID AddTimeGraph(Ixmebex.UID.DataObjectUID newUID, string graphName, int ringBufferSize)
		{
			Graph graph = CreateEmptyGraph();

			if (newUID != null)
				graph.UID = newUID;

			graph.SetXAxisTimeBased();
			graph.GraphName = graphName;
			graph.RingBufferSize = ringBufferSize;

			graph.Subscribe(m_IUISubscriptionProxy);

			return graph.UID;
		}

		// ---------------------------------------------
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_TimeSpanTextBox = new Ixmebex.UIControls.StandardTextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.m_GraphContainer = new Ixmebex.UIControls.GraphContainer();
			this.m_TimeSlider = new Ixmebex.UIControls.TimeSlider();
			this.SuspendLayout();
			// 
			// m_TimeSpanTextBox
			// 
			this.m_TimeSpanTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_TimeSpanTextBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.m_TimeSpanTextBox.BackColor = System.Drawing.Color.Black;
			this.m_TimeSpanTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
			this.m_TimeSpanTextBox.ForeColor = System.Drawing.Color.LightBlue;
			this.m_TimeSpanTextBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
			this.m_TimeSpanTextBox.HighlightForeColor = System.Drawing.Color.Black;
			this.m_TimeSpanTextBox.HighlightOnUserModify = true;
			this.m_TimeSpanTextBox.Location = new System.Drawing.Point(327, 467);
			this.m_TimeSpanTextBox.Margin = new System.Windows.Forms.Padding(5);
			this.m_TimeSpanTextBox.MultilineSupportsEnter = false;
			this.m_TimeSpanTextBox.Name = "m_TimeSpanTextBox";
			this.m_TimeSpanTextBox.Size = new System.Drawing.Size(74, 26);
			this.m_TimeSpanTextBox.TabIndex = 6;
			this.m_TimeSpanTextBox.UserModified = false;
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label1.ForeColor = System.Drawing.Color.AliceBlue;
			this.label1.Location = new System.Drawing.Point(370, 428);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(34, 15);
			this.label1.TabIndex = 8;
			this.label1.Text = "UTC";
			// 
			// m_GraphContainer
			// 
			this.m_GraphContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_GraphContainer.BackColor = System.Drawing.Color.Black;
			this.m_GraphContainer.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_GraphContainer.Location = new System.Drawing.Point(0, 0);
			this.m_GraphContainer.Margin = new System.Windows.Forms.Padding(0);
			this.m_GraphContainer.Name = "m_GraphContainer";
			this.m_GraphContainer.Size = new System.Drawing.Size(406, 462);
			this.m_GraphContainer.TabIndex = 7;
			// 
			// m_TimeSlider
			// 
			this.m_TimeSlider.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_TimeSlider.BackColor = System.Drawing.Color.Black;
			this.m_TimeSlider.ButtonColourActive = System.Drawing.Color.DodgerBlue;
			this.m_TimeSlider.ButtonColourInActive = System.Drawing.Color.SteelBlue;
			this.m_TimeSlider.ForeColor = System.Drawing.Color.Black;
			this.m_TimeSlider.Location = new System.Drawing.Point(0, 462);
			this.m_TimeSlider.Margin = new System.Windows.Forms.Padding(0);
			this.m_TimeSlider.Name = "m_TimeSlider";
			this.m_TimeSlider.Size = new System.Drawing.Size(322, 36);
			this.m_TimeSlider.SliderBorderWidth = 1F;
			this.m_TimeSlider.SliderButtonBorderWidth = 2F;
			this.m_TimeSlider.SliderEnabled = true;
			this.m_TimeSlider.SliderPosition = 0.41899000000000001D;
			this.m_TimeSlider.TabIndex = 5;
			this.m_TimeSlider.TrackThickness = 3;
			// 
			// GraphContainerWithSlider
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.Black;
			this.Controls.Add(this.label1);
			this.Controls.Add(this.m_GraphContainer);
			this.Controls.Add(this.m_TimeSpanTextBox);
			this.Controls.Add(this.m_TimeSlider);
			this.ForeColor = System.Drawing.Color.SteelBlue;
			this.Name = "GraphContainerWithSlider";
			this.Size = new System.Drawing.Size(406, 498);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

	}
}
